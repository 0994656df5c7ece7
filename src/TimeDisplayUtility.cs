/*
 * Turns a TimeSpan into localized text in three styles: starts-in, left, and simple left. Each
 * style picks one of three format strings by whole days (more than one, exactly one, or fewer) and
 * fills it with string.Format.
 */
using System;
using Lorsalio.Localisation;

public class TimeDisplayUtility
{
	public static string FormatTimeStartsIn(TimeSpan timespan)
	{
		if (timespan.Days > 1)
		{
			string daysFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_DAYS_START);
			// The arguments are {0} days, {1} hours, {2} minutes and {3} seconds, each a TimeSpan
			// component, not a total.
			return string.Format(daysFormat, timespan.Days, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		if (timespan.Days == 1)
		{
			string oneDayFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_1DAY_START);
			// Exactly one day drops the day count: 1 day 3 h 5 min passes hours 3, minutes 5 and
			// seconds 0 as {0}..{2}.
			return string.Format(oneDayFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		// Zero and negative day counts land here; a span of -30 minutes passes 0, -30, 0.
		string timeFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_TIME_START);
		return string.Format(timeFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
	}

	public static string FormatTimeRemaining(TimeSpan timespan)
	{
		// Uses the same three-way split as above, with the remaining-time strings.
		if (timespan.Days > 1)
		{
			string daysFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_DAYS_LEFT);
			return string.Format(daysFormat, timespan.Days, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		if (timespan.Days == 1)
		{
			string oneDayFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_1DAY_LEFT);
			return string.Format(oneDayFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		string timeFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_TIME_LEFT);
		return string.Format(timeFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
	}

	public static string FormatTimeRemainingSimple(TimeSpan timespan)
	{
		if (timespan.Days > 1)
		{
			string daysFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_DAYS_LEFT_SIMPLE);
			return string.Format(daysFormat, timespan.Days, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		if (timespan.Days == 1)
		{
			string oneDayFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_1DAY_LEFT_SIMPLE);
			return string.Format(oneDayFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
		}
		string timeFormat = HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_TIME_LEFT_SIMPLE);
		return string.Format(timeFormat, timespan.Hours, timespan.Minutes, timespan.Seconds);
	}
}

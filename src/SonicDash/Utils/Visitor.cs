/*
 * Calls a per-type callback stored in a dictionary.
 */
using SonicDash.SeasonTicket.Tracks;
using SonicDash.Missions.Perks;
using System;
using System.Collections.Generic;
using Lorsalio.Missions;

namespace SonicDash.Utils
{
	public class Visitor
	{
		public delegate void VisitDelegate(Visitable element, Visitor visitor);

		private Dictionary<Type, VisitDelegate> m_functionLookup = new Dictionary<Type, VisitDelegate>();

		public void Visit<T>(T element) where T : Visitable
		{
			// The lookup uses typeof(T), the static type at the call site, not element.GetType();
			// if there is no entry, nothing runs.
			if (m_functionLookup.TryGetValue(typeof(T), out var value))
			{
				value(element, this);
			}
		}

		public void AddVisitor(Type theType, VisitDelegate functionPointer)
		{
			// Dictionary.Add throws if the type already has a callback.
			m_functionLookup.Add(theType, functionPointer);
		}
	}
}

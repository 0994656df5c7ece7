using System.Collections.Generic;

namespace AlleLor
{
public class TelemetryEvent
{
	#if UNITY_IPHONE
	public		string								m_eventType;
	#else
	private		string								m_eventType;
	#endif
	private 	List<ParameterPair>					m_parameters;

	public		List<ParameterPair>					Parameters		{ get { return m_parameters; } }
	public      string                              EventType       { get { return m_eventType; } }

	public TelemetryEvent( string eventType )
	{
		m_eventType = eventType;
		m_parameters = new List<ParameterPair>();
	}

	public void AddParameter( string key, string value )
	{
		if( value != null )
		{
			ParameterPair pp = new ParameterPair();
			pp.Key = key;
			pp.Value = value;
			m_parameters.Add( pp );
		}
	}
		
	public struct ParameterPair
	{
		public string Key;
		public string Value;
	}

}

}

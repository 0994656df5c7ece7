using UnityEngine;
using SonicDash.Utils;

//A marker class passed to physics detection events to differentiate items and ground
public class ObstacleCollision : MonoBehaviour, Visitable
{
	public enum Density
	{
		Soft,
		Hard
	}

	[SerializeField] private Density m_collisionType;
	
	public void Accept(Visitor vistior)
	{
		vistior.Visit(this);
	}

	public Density Type
	{
		get{ return m_collisionType; }
	}
}

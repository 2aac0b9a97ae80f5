/*
 * Keeps two VPoints at the distance they had when initWith ran: initWith stores that rest length,
 * and each contract call moves both points back toward it.
 */
using UnityEngine;


public class VStick : NSObject
{
	protected VPoint pointA;
	protected VPoint pointB;
	protected float hypotenuse;
	
	public virtual object initWith (VPoint argA, VPoint argB)
    {
		if(base.init() != null)
		{
			pointA = argA;
			pointB = argB;
			hypotenuse = ccpDistance(new CGPoint(pointA.X, pointA.Y), new CGPoint(pointB.X, pointB.Y));
		}
		
		return this;
	}
	
	public void contract ()
    {
		float deltaX = pointB.X - pointA.X;
		float deltaY = pointB.Y - pointA.Y;
		float distance = ccpDistance(new CGPoint(pointA.X, pointA.Y), new CGPoint(pointB.X, pointB.Y));
		// Positive when the points are too close, negative when stretched; e.g. rest length 10 and
		// distance 12 give -2, so each end moves 1 unit toward the other.
		float difference = hypotenuse - distance;
		
		float offsetX = difference * deltaX / distance * 0.5f;
		float offsetY = difference * deltaY / distance * 0.5f;
		
		pointA.X -= offsetX;
		pointA.Y -= offsetY;
		pointB.X += offsetX;
		pointB.Y += offsetY;
	}
	
	public VPoint getPointA ()
    {return pointA;}
	
	public VPoint getPointB ()
    {return pointB;}
}

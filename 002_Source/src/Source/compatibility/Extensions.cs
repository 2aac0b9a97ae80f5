/*
 * Motion and video-capture classes with no device behaviour. The accelerometer reports
 * unavailable, starting updates does nothing, its data holds a default acceleration, and frame
 * capture calls do nothing.
 */
using UnityEngine;

#region CMMotionManager
public class CMAccelerometerData
{
	public CGPoint Acceleration;
}

public class CMMotionManager
{
	internal float AccelerometerUpdateInterval;
	internal void startAccelerometerUpdates() {}
	internal bool IsAccelerometerAvailable = false;
	
	internal CMAccelerometerData AccelerometerData = new CMAccelerometerData();
}
#endregion

#region H.264
public class VideoRecorder
{
	internal void captureFrame() {}

	internal void writeFrame() {}

	internal void endSession() {}
}
#endregion

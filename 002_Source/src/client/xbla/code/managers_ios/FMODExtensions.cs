/*
 * Adds isValid to EventInstance: it returns false for a null event or a null sound source, and
 * otherwise whether that source is not marked disposed.
 */
using System;
using FMOD;
using FMOD.Studio;
using Object = System.Object;

public static class FMODExtensions
{
	#region EventInstance

	public static bool isValid (this EventInstance _this)
	{
		if (_this == null || _this.instance == null)
			return false;
		
		return !_this.instance._hackIsDisposed();
	}

	#endregion
}

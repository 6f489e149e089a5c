using UnityEngine;

namespace DallaVo.Helper
{

	/// <summary>
	/// The screen size in pixels and in inches.
	/// </summary>
	public static class ScreenSizeHelper
	{
		public static Vector2												ScreenResolution				=> new Vector2(Screen.width, Screen.height);

		public static float													PhysicalScreenSizeInInches		=> DeviceHelper.PhysicalScreenSize;
	}

}

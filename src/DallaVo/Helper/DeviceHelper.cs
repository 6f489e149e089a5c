/*
 * Gathers device facts into a named-value dictionary, deriving the screen diagonal in inches from
 * pixels and DPI and treating 6.5 inches or more as a tablet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DallaVo.Helper
{

	public static class DeviceHelper
	{

		private const float													MaximumPhoneScreenSize			= 6.5f;



		public static Dictionary<string, object> Data
		{
			get
			{
				// Built fresh on every read.
				return new Dictionary<string, object>
						{
							{ "Platform", 									Platform						},
							{ "Model",										SystemInfo.deviceModel			},
							{ "BatteryStatus",								SystemInfo.batteryStatus.ToString()	},
							{ "BatteryLevel",								SystemInfo.batteryLevel			},
							{ "ScreenSize",									PhysicalScreenSize				},
							{ "Tablet",										IsTablet						},
						};
			}
		}

		public static string												Platform
		{
			get
			{
				return "Android";
			}
		}

		public static float													PhysicalScreenSize
		{
			get
			{
				// 1080x1920 at 440 dpi gives a diagonal near 5.0 inches; an unknown (zero) DPI
				// yields 0, so such devices count as phones.
				return Screen.dpi > Mathf.Epsilon ? (new Vector2(Screen.width, Screen.height) / Screen.dpi).magnitude : 0.0f;
			}
		}
		
		public static bool													IsTablet
		{
			get
			{
				return PhysicalScreenSize >= MaximumPhoneScreenSize;
			}
		}

		public static bool													IsIPhoneX
		{
			get
			{
				return false;
			}
		}
	}

}

/*
 * Snapshot of the device, read once in the constructor from Unity's SystemInfo, Screen and
 * Application plus an identifier from JellyUniqueIdentifierUtil. The log creator builds one for
 * every report, and if any read throws, the report goes out without it.
 */
using MideRel.Utils;
using UnityEngine;
namespace MideRel.InfraClient.Logging.Data
{
	public class DefaultExtraClientLogData
	{
		public string DeviceModel;
		public string DeviceName;
		public string DeviceType;
		public string UDID;
		public float DPI;
		public string GraphicsDeviceName;
		public string GraphicsDeviceVendor;
		public int GraphicsMemorySize;
		public int GraphicsPixelFillrate;
		public int MaxTextureSize;
		public int ProcessorCount;
		public string ProcessorType;
		public int ResolutionHeight;
		public int ResolutionWidth;
		public int SystemMemorySize;
		public string UnityVersion;
		public DefaultExtraClientLogData()
		{
			DeviceModel = SystemInfo.deviceModel;
			DeviceName = SystemInfo.deviceName;
			DeviceType = SystemInfo.deviceType.ToString();
			UDID = JellyUniqueIdentifierUtil.GetUniqueIdentifier();
			SystemMemorySize = SystemInfo.systemMemorySize;
			ProcessorCount = SystemInfo.processorCount;
			ProcessorType = SystemInfo.processorType;
			// Uses Screen.currentResolution, the display's current mode, not the size of the game
			// window.
			ResolutionWidth = Screen.currentResolution.width;
			ResolutionHeight = Screen.currentResolution.height;
			DPI = Screen.dpi;
			GraphicsDeviceName = SystemInfo.graphicsDeviceName;
			GraphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
			GraphicsMemorySize = SystemInfo.graphicsMemorySize;
			MaxTextureSize = SystemInfo.maxTextureSize;
			UnityVersion = Application.unityVersion;
		}
	}
}

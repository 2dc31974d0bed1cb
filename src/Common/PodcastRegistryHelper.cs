/*
 * Reads and writes podcast widget settings as DWORD values under a Widgets subkey of
 * RegistryManager.Root, and builds the local podcast folder under the user's Documents folder.
 * Registry.GetValue returns null when the key is missing and the supplied default when only the
 * value is missing, so both cases fall back to 0 or 1.
 */
using System;
using Microsoft.Win32;
using Evvinor.Common.Util;

namespace Evvinor.Plugin.Podcast.Common
{
	public class PodcastRegistryHelper
	{
		private static string PodcastRoot
		{
			get
			{
				return RegistryManager.Root + @"\Widgets\Evvinor.Plugin.Podcast.PodcastWidget\";
			}
		}

		public static int DefaultMaintainPostCount
		{
			get
			{
				int retValue = 0;
				object registrySetting = Registry.GetValue(PodcastRoot, "DefaultMaintainPostCount", 0);

				if (registrySetting != null)
				{
					retValue = (int)registrySetting;
				}
				return retValue;
			}
			set
			{
				Registry.SetValue(PodcastRoot, "DefaultMaintainPostCount", value, RegistryValueKind.DWord);
			}
		}

		public static string PodcastRootFolder
		{
			get
			{
				// The path ends with a separator, so file names can be appended directly.
				return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Samsung\Evvinor\Podcast\";
			}
		}

		public static int DefaultAutoDownloadCount
		{
			get
			{
				int retValue = 1;
				object registrySetting = Registry.GetValue(PodcastRoot, "DefaultAutoDownloadCount", 1);
			
				if (registrySetting != null)
				{
					// The stored value must be a DWORD; any other registry kind fails this int
					// cast.
					retValue = (int)registrySetting;
				}
				return retValue;
			}
			set
			{
				Registry.SetValue(PodcastRoot, "DefaultAutoDownloadCount", value, RegistryValueKind.DWord);
			}
		}

		//테스트용
		public static int PodcastTestMode
		{
			get
			{
				int retValue = 0;

				object registrySetting = Registry.GetValue(PodcastRoot, "PodcastTestMode", 0);
				if (registrySetting != null)
				{
					retValue = (int)registrySetting;
				}
				return retValue;
			}
		}
	}
}

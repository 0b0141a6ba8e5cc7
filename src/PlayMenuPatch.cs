/*
 * The ranked button turns on ranked localization through Localizer.Localize and then runs the same
 * version check as MainMenuPatch. If the mod is already outdated, or the reply is neither empty
 * nor this mod's hash, it shows the unavailable message over the old play menu and blocks the
 * click. GenericButtonClick calls Unlocalize and lets the click go through.
 */
using HarmonyLib;
using Milkstone.Logic.Stats;
using Milkstone.Utils;
using System;
using System.IO;
using System.Net;

namespace Competitive
{
	public static partial class Patches
	{
		public static class PlayMenuPatch
		{
			public static bool RankedButtonClick()
			{
				// Localize runs before the checks, so it applies even when the ranked click is
				// then refused.
				Localizer.Localize();
				if (Global.IsOutdated)
				{
					PanelManager.Instance.Push("UI/Menu/PlayMenuOld", true);
					PanelManager.Instance.ShowMessageBox("UNAVAILABLE", "You are not using the latest version of competitive. Please update by asking @dalrobex on Discord!", true);
					return false;
				}
				string url = "http://dalrobex.com";
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.Method = "GET";
				try
				{
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						string text = reader.ReadToEnd();
						// An empty reply or a reply matching the hash lets the original ranked
						// click run.
						if (text == Melon.Instance.MelonAssembly.Hash || text == "")
						{
							return true;
						}
						else
						{
							Global.IsOutdated = true;
							PanelManager.Instance.Push("UI/Menu/PlayMenuOld", true);
							PanelManager.Instance.ShowMessageBox("UNAVAILABLE", "You are not using the latest version of competitive. Please update by asking @dalrobex on Discord!", true);
							return false;
						}
					}
				}
				catch (Exception ex)
				{
					// A failed request is logged, and the ranked click still proceeds.
					Melon.Instance.LoggerInstance.Error(ex);
				}
				return true;
			}
			public static bool GenericButtonClick()
			{
				Localizer.Unlocalize();
				return true;
			}
		}
	}
}

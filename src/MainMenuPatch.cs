/*
 * The back button exits through ExitButtonClick and skips the original. The play button first
 * normalizes both stored ranks through the private encrypted fields: each is clamped into 1000 to
 * 3000 and rounded down to a multiple of 25. It then opens the old play menu if the mod is already
 * flagged as outdated. Otherwise it requests a remote page and opens the normal or the old play
 * menu depending on the reply. Any exception lets the original click run.
 */
using HarmonyLib;
using Milkstone.Logic.Stats;
using Milkstone.Utils;
using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace Competitive
{
	public static partial class Patches
	{
		public static class MainMenuPatch
		{
			public static bool Back(MainMenu __instance)
			{
				__instance.ExitButtonClick();
				return false;
			}
			public static bool PlayButtonClick()
			{
				try
				{
					Type encryptedIntType = AccessTools.TypeByName("Logic.EncryptedInt");
					PropertyInfo valueProperty = encryptedIntType.GetProperty("Value");
					MethodInfo getter = valueProperty.GetGetMethod();
					MethodInfo setter = valueProperty.GetSetMethod();

					FieldInfo monsterRank = typeof(PlayerProgressManager).GetField("monsterRank", BindingFlags.NonPublic | BindingFlags.Instance);
					FieldInfo lastMonsterRankVariation = typeof(PlayerProgressManager).GetField("lastMonsterRankVariation", BindingFlags.NonPublic | BindingFlags.Instance);
					FieldInfo survivorRank = typeof(PlayerProgressManager).GetField("survivorRank", BindingFlags.NonPublic | BindingFlags.Instance);
					FieldInfo lastSurvivorRankVariation = typeof(PlayerProgressManager).GetField("lastSurvivorRankVariation", BindingFlags.NonPublic | BindingFlags.Instance);

					object monsterRankValue = monsterRank.GetValue(PlayerProgressManager.Instance);
					object survivorRankValue = survivorRank.GetValue(PlayerProgressManager.Instance);

					// Values are read and written through the Value getter and setter of the
					// EncryptedInt objects stored in the manager.
					int monster = (int)getter.Invoke(monsterRankValue, null);
					int survivor = (int)getter.Invoke(survivorRankValue, null);

					// Clamping comes first, and the values are read again so that rounding works
					// on the clamped number. For example, 3040 becomes 3000 and 1234 stays at
					// 1234.
					if (monster < 1000)
						setter.Invoke(monsterRankValue, new object[] { 1000 });
					if (survivor < 1000)
						setter.Invoke(survivorRankValue, new object[] { 1000 });
					if (monster > 3000)
						setter.Invoke(monsterRankValue, new object[] { 3000 });
					if (survivor > 3000)
						setter.Invoke(survivorRankValue, new object[] { 3000 });

					monster = (int)getter.Invoke(monsterRankValue, null);
					survivor = (int)getter.Invoke(survivorRankValue, null);

					// Subtracting the remainder rounds down to a multiple of 25: 1234 becomes
					// 1225, and 1225 is unchanged.
					if (monster % 25 > 0)
						setter.Invoke(monsterRankValue, new object[] { monster - monster % 25 });
					if (survivor % 25 > 0)
						setter.Invoke(survivorRankValue, new object[] { survivor - survivor % 25 });

					// Once the mod is flagged as outdated, no request is made.
					if (Global.IsOutdated)
					{
						PanelManager.Instance.Push("UI/Menu/PlayMenuOld", true);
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
							// A reply equal to this mod assembly's hash, or an empty reply, counts
							// as current. Any other reply sets Global.IsOutdated, which
							// PlayMenuPatch also checks.
							if (text == Melon.Instance.MelonAssembly.Hash || text == "")
							{
								PanelManager.Instance.Push("UI/Menu/PlayMenu", true);
								return false;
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
						Melon.Instance.LoggerInstance.Error(ex);
					}
					// After a failed request the original click runs and opens the play menu.
					return true;
				}catch (Exception e) {
					// A failure in the rank reflection also falls back to the original click.
					Melon.Instance.LoggerInstance.Error(e);
					return true;
				}
			}
		}
	}
}

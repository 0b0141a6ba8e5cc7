/*
 * Replaces character selection in the lobby gallery. The choice is first saved as the default
 * through the private SaveDefaultCharacter. A null choice then fades out and switches to the match
 * lobby, while any other choice opens that character's skin gallery.
 */
using HarmonyLib;
using Milkstone.GameUtils.Mode;
using System.Reflection;
using UnityEngine;

namespace Competitive
{
	public static partial class Patches
	{
		public static class LobbyGalleryHandlerPatch
		{
			public static bool OnCharacterSelected(object[] __args, LobbyGalleryHandler __instance, ref bool ___lockInteractions)
			{
				CharacterDefinition character = (CharacterDefinition)__args[0];
				MethodInfo SaveDefaultCharacterMethod = typeof(GalleryCharacterHandler).GetMethod("SaveDefaultCharacter", BindingFlags.NonPublic | BindingFlags.Instance);
				// The save runs before the null check, so a null selection is also passed to
				// SaveDefaultCharacter.
				SaveDefaultCharacterMethod.Invoke(__instance, new object[] { character });
				if (character == null)
				{
					PanelManager.Instance.EndFade(PanelManager.EndFadeOptions.Deactivate);
					PanelManager.Instance.Switch("UI/Menu/MatchLobby", true, true);
				}
				else
				{
					PanelManager.Instance.Push(GalleryListMenu.CreateGalleryList(new LobbySkinGalleryHandler(character)), true, false);
				}
				return false;
			}
		}
	}
}

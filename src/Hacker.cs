/*
 * In Versus, sets the Hacker perk's ItemEffectMultiplier field to 1 on the second argument, then
 * lets the original run.
 */
using System;
using System.Reflection;
using Milkstone.GameServices.Networking;
using HarmonyLib;

namespace Competitive
{
	public static partial class Patches
	{
		public static class Hacker
		{
			public static bool Instance(object[] __args)
			{
				if (StageScript.Instance.GameMode != GameModes.Versus)
					return true;
				Type type = AccessTools.TypeByName("Logic.Perks.Hacker");
				type.GetField("ItemEffectMultiplier").SetValue(__args[1], 1f);
				return true;
			}
		}
	}
}

/*
 * Logs any exception handed to this finalizer; a null exception means the patched method did not
 * throw.
 */
using HarmonyLib;
using System;

namespace Competitive
{
	public static partial class Patches
	{
		public static class Finalizer
		{
			public static void Handler(Exception __exception)
			{
				if (__exception != null)
					Melon.Instance.LoggerInstance.Error(__exception);
			}
		}
	}
}

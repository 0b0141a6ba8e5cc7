/*
 * Builds spawn records for extra investigators through a reflected constructor, and holds a leader
 * and follower list that Reset sets back to null. Create adds each chosen character to the
 * caller's list and returns the records as plain objects, because their type is reached only
 * through the constructor looked up here.
 */
using MelonLoader;
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using Milkstone.Utils;
using UnityEngine;

namespace Competitive
{
	public static class AI
	{
		public static List<SurvivorController> Followers = null;
        public static SurvivorController Leader = null;
        /// <summary>
        /// Resolved once, when the class is first used; GetConstructor returns null unless all
        /// eight parameter types match in this order.
        /// </summary>
        private static ConstructorInfo PlayerSpawnData = AccessTools.TypeByName("PlayerSpawnData").GetConstructor(new Type[] { typeof(byte), typeof(int), typeof(ClothingDefinition), typeof(FlashlightDefinition), typeof(int), typeof(Teams), typeof(LightstickColors), typeof(int) });
        #region Methods
        public static List<object> Create(List<CharacterDefinition> players, int investigators, int spawn)
        {
            var data = new List<object>();
            for (int i = 0; i < investigators; i++)
            {
                CharacterDefinition character = CharacterManager.GetRandomCharacter(default(Teams), players, 100);
                ClothingDefinition clothing = CharacterManager.GetRandomClothing(character);
                FlashlightDefinition flashlight = CharacterManager.RandomFlashlight();
                int color_variation = GameMath.Random.Next(flashlight.ColorVariations);
                players.Add(character);
                // Spawn slots wrap at four: spawn 2 with three investigators gives slots 2, 3 and
                // 0, and the byte ids run 100, 101, 102.
                data.Add(PlayerSpawnData.Invoke(new object[] { (byte)(100 + i), 1000, clothing, flashlight, color_variation, default(Teams), default(LightstickColors), (spawn + i) % 4 }));
            }
            return data;
        }
        public static void Reset()
        {
            Leader = null;
            Followers = null;
        }
        #endregion
    }
}

/*
 * In ranked play, builds the perk list shown for a character in the gallery. Survivors get all
 * their perks except BigBoy and Elder, and monsters get every perk.
 */
using Milkstone.Logic.Shop;
using System.Collections.Generic;

namespace Competitive
{
	public static partial class Patches
	{
		public static class GalleryCharacterSkinHandlerPatch
		{
			public static bool GetCharacterPerks(object[] __args, ref List<Perk> __result)
			{
				if (!Localizer.Ranked)
					return true;
				CharacterDefinition characterDefinition = (CharacterDefinition)__args[0];
				List<Perk> perks = new List<Perk>();
				SurvivorDefinition survivorDefinition = characterDefinition as SurvivorDefinition;
				if (survivorDefinition != null)
				{
					foreach (SurvivorPerk survivorPerk in survivorDefinition.Perks)
					{
						// These are the same two ids that SurvivorDataPatch.CreatePerks drops in
						// versus, so the gallery lists the same perks.
						if (survivorPerk.Id == "BigBoy")
							continue;
						if (survivorPerk.Id == "Elder")
							continue;
						perks.Add(survivorPerk);
					}
				}
				else
				{
					MonsterDefinition monsterDefinition = characterDefinition as MonsterDefinition;
					foreach (MonsterPerk monsterPerk in monsterDefinition.Perks)
					{
						perks.Add(monsterPerk);
					}
				}
				__result = perks;
				return false;
			}
		}
	}
}

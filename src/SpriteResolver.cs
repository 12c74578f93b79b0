/*
 * Turns game item names and image keys into Unity sprites for the UI. Most icon getters first try
 * a sprite bundled under a Resources folder, then ask ImageCache's GetIconBackgroundDownload, and
 * finally return a placeholder sprite. GetRarityCard, ResolveMission and ResolveReward return null
 * for some inputs, and GetResourceSprite passes through whatever Resources.Load finds. Placeholder
 * and rarity-card sprites are cached in static fields after their first successful load. When
 * IconRemovalScript.hideIcons is set, several getters return IconRemovalScript.GetRemovedIcon and
 * ResolveMission returns null. GetMonsterIcon, GetSharedIcon, GetSpriteOrUnknown, GetRarityCard
 * and the placeholder getters ignore the flag.
 */
using System;
using UnityEngine;

class SpriteResolver
{
	/// <summary>
	/// These are lazily filled caches: each starts null and is set by its getter on first use. If
	/// Resources.Load finds no asset, the field stays null, so every later call retries the load.
	/// </summary>
	static Sprite NASpriteSmall;
	static Sprite NASpriteBig;
	static Sprite UnknownSprite;
	static Sprite LoadingSprite;
	static Sprite UncommonCard;
	static Sprite CommonCard;
	static Sprite RareCard;
	static Sprite EpicCard;
	static Sprite LegendaryCard;

	/// <summary>
	/// Normalises a display name to a file name under Images/Resources by removing straight and
	/// curly apostrophes, remapping two names and lowercasing the result. For example, "(Quality)
	/// Ore" becomes "Copper" and then "copper", and "Rough Ore" becomes "rough ore".
	/// </summary>
	internal static String GetResourceSpriteName(String name)
	{
		name = name.Replace("'", string.Empty);
		name = name.Replace("’", string.Empty);

		// The switch sees the name after apostrophes are stripped but before lowercasing, so its
		// cases must match that form exactly.
		switch (name)
		{
			case "Stringy Twine": name = "Twine"; break;
			case "(Quality) Ore": name = "Copper"; break;
		}
		return name.ToLower();
	}

	/// <summary>
	/// Returns null when no sprite exists at the normalised path; unlike the icon getters, there is
	/// no placeholder fallback here.
	/// </summary>
	public static Sprite GetResourceSprite(String name)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		return Resources.Load<Sprite>("Images/Resources/" + GetResourceSpriteName(name));
	}

	public static Sprite GetNASpriteSmall()
	{
		if (NASpriteSmall == null)
			NASpriteSmall = Resources.Load<Sprite>("Images/Shared/NA");
		return NASpriteSmall;
	}

	public static Sprite GetNASpriteBig()
	{
		if (NASpriteBig == null)
			NASpriteBig = Resources.Load<Sprite>("Images/Heroes/NA");
		return NASpriteBig;
	}

	public static Sprite GetUnknown()
	{
		if (UnknownSprite == null)
			UnknownSprite = Resources.Load<Sprite>("Images/Shared/unknown");
		return UnknownSprite;
	}

	public static Sprite GetLoading()
	{
		if (LoadingSprite == null)
			LoadingSprite = Resources.Load<Sprite>("Images/Shared/loading");
		return LoadingSprite;
	}

	/// <summary>
	/// Lookup order is the bundled sprite under Images/Monsters, then the image cache keyed by the
	/// same string, then the small placeholder. The hideIcons flag is not consulted here.
	/// </summary>
	public static Sprite GetMonsterIcon(String image)
	{
		Sprite monsterIcon = Resources.Load<Sprite>("Images/Monsters/" + image);
		if (monsterIcon != null)
			return monsterIcon;

		monsterIcon = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (monsterIcon != null)
			return monsterIcon;
		return GetNASpriteSmall();
	}

	/// <summary>
	/// Uses the same three-step lookup as GetMonsterIcon but in Images/Shared, and it also ignores
	/// hideIcons.
	/// </summary>
	public static Sprite GetSharedIcon(String image)
	{
		Sprite shared = Resources.Load<Sprite>("Images/Shared/" + image);
		if (shared != null)
			return shared;

		shared = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (shared != null)
			return shared;

		return GetNASpriteSmall();
	}

	public static Sprite GetPerkIcon(String image)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		Sprite perkIcon = Resources.Load<Sprite>("Images/PerkIcons/" + image);
		if (perkIcon != null)
			return perkIcon;

		perkIcon = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (perkIcon != null)
			return perkIcon;

		return GetNASpriteSmall();
	}

	/// <summary>
	/// Unlike the other icon getters, the final fallback here is the big placeholder from
	/// Images/Heroes.
	/// </summary>
	public static Sprite GetHeroIcon(String image)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		Sprite heroIcon = Resources.Load<Sprite>("Images/Heroes/" + image);
		if (heroIcon != null)
			return heroIcon;

		heroIcon = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (heroIcon != null)
			return heroIcon;

		return GetNASpriteBig();
	}

	/// <summary>
	/// This getter and the two below fall back to the unknown sprite rather than a placeholder;
	/// only the Resources folder differs between them.
	/// </summary>
	public static Sprite GetBRWeapon(String image)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		Sprite weapon = Resources.Load<Sprite>("Images/pvpweps/" + image);
		if (weapon != null)
			return weapon;

		weapon = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (weapon != null)
			return weapon;

		return GetUnknown();
	}

	public static Sprite GetBRItem(String image)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		Sprite item = Resources.Load<Sprite>("Images/BR/" + image);
		if (item != null)
			return item;

		item = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (item != null)
			return item;

		return GetUnknown();
	}

	public static Sprite GetBPItem(String image)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		Sprite item = Resources.Load<Sprite>("Images/BP/" + image);
		if (item != null)
			return item;

		item = ImageCache.GetInstance().GetIconBackgroundDownload(image);
		if (item != null)
			return item;

		return GetUnknown();
	}

	/// <summary>
	/// Takes a full Resources path and skips both the image cache and the hideIcons check. It
	/// returns the unknown sprite when nothing is found.
	/// </summary>
	public static Sprite GetSpriteOrUnknown(String path)
	{
		Sprite sprite = Resources.Load<Sprite>(path);
		if (sprite != null)
			return sprite;

		return GetUnknown();
	}

	/// <summary>
	/// Matches the rarity case-insensitively and caches each card sprite on first load. An unlisted
	/// rarity returns null, and a null rarity throws from ToLower.
	/// </summary>
	public static Sprite GetRarityCard(String rarity)
	{
		switch (rarity.ToLower())
		{
			case "uncommon":
				if (UncommonCard == null)
					UncommonCard = Resources.Load<Sprite>("Images/UI/uncommon-card");
				return UncommonCard;
			case "common":
				if (CommonCard == null)
					CommonCard = Resources.Load<Sprite>("Images/UI/common-card");
				return CommonCard;
			case "rare":
				if (RareCard == null)
					RareCard = Resources.Load<Sprite>("Images/UI/rare-card");
				return RareCard;
			case "epic":
				if (EpicCard == null)
					EpicCard = Resources.Load<Sprite>("Images/UI/epic-card");
				return EpicCard;
			case "legendary":
				if (LegendaryCard == null)
					LegendaryCard = Resources.Load<Sprite>("Images/UI/legendary-card");
				return LegendaryCard;
			default: return null;
		}
	}

	/// <summary>
	/// Builds a short image key from known titles contained in the mission name and loads it from
	/// Images/Missions, using the unknown sprite when nothing loads. With hideIcons set it returns
	/// null, not the removed icon.
	/// </summary>
	public static Sprite ResolveMission(String name)
	{
		if (IconRemovalScript.hideIcons) return null;

		// Contains is case-sensitive, so only a lowercase "group" adds the suffix.
		bool isGroup = name.Contains("group");

		String imageName = string.Empty;
		// Every check runs, so if a name contains several titles, the last matching line wins.
		if (name.Contains("Repair the Shelter")) imageName = "rts";
		if (name.Contains("Retrieve the Data")) imageName = "rtd";
		if (name.Contains("Deliver the Bomb")) imageName = "dtb";
		if (name.Contains("Evacuate the Shelter")) imageName = "ets";
		if (name.Contains("Ride the Lightning")) imageName = "rtl";
		if (name.Contains("Fight the Storm")) imageName = "cat1";
		if (name.Contains("Category 2 Storm")) imageName = "cat2";
		if (name.Contains("Category 3 Storm")) imageName = "cat3";
		if (name.Contains("Category 4 Storm")) imageName = "cat4";
		if (name.Contains("Rescue the Survivors")) imageName = "surv";
		if (name.Contains("Destroy the Encampments")) imageName = "encamp";
		if (name.Contains("Build the Radar Grid")) imageName = "radar";
		if (name.Contains("Launch the Rocket")) imageName = "rocket";
		// For example, "Launch the Rocket group" loads Images/Missions/rocket-group.
		if (isGroup) imageName += "-group";

		Sprite sprite = Resources.Load<Sprite>("Images/Missions/" + imageName);
		if (sprite == null) return GetUnknown();
		return sprite;
	}

	/// <summary>
	/// Picks an icon from the first substring found in the reward text, so the order of the checks
	/// decides which icon wins when several match. Text that matches nothing returns null.
	/// </summary>
	public static Sprite ResolveReward(String rewards)
	{
		if (IconRemovalScript.hideIcons) return IconRemovalScript.GetRemovedIcon();

		if (rewards.Contains("vBucks")) return Resources.Load<Sprite>("Images/Shared/VBucks");
		if (rewards.Contains("Pure Drop of Rain")) return Resources.Load<Sprite>("Images/Shared/PureDropOfRain");
		if (rewards.Contains("Eye of the Storm")) return Resources.Load<Sprite>("Images/Shared/EyeOfTheStorm");
		if (rewards.Contains("Lightning in a Bottle")) return Resources.Load<Sprite>("Images/Shared/LightningInABottle");
		if (rewards.Contains("Shadow Shard") || rewards.Contains("Storm Shard")) return Resources.Load<Sprite>("Images/Shared/StormShard");
		// The XP checks must stay above the plain "Survivor", "Schematic" and "Hero" checks
		// further down. Otherwise "Hero XP" text would get the generic hero icon.
		if (rewards.Contains("Hero XP")) return Resources.Load<Sprite>("Images/Shared/HeroXP");
		if (rewards.Contains("Survivor XP")) return Resources.Load<Sprite>("Images/Shared/SurvivorXP");
		if (rewards.Contains("Schematic XP")) return Resources.Load<Sprite>("Images/Shared/SchematicXP");
		if (rewards.Contains("Transform Key:")) return Resources.Load<Sprite>("Images/Shared/Transform");
		if (rewards.Contains("Schematic")) return Resources.Load<Sprite>("Images/Shared/Schematic");
		if (rewards.Contains("Defender:")) return Resources.Load<Sprite>("Images/Shared/Defender");
		if (rewards.Contains("Mini Reward Llama")) return Resources.Load<Sprite>("Images/Shared/MiniLlama");

		if (rewards.Contains("Planks")) return Resources.Load<Sprite>("Images/Resources/planks");
		if (rewards.Contains("Rough Ore")) return Resources.Load<Sprite>("Images/Resources/rough ore");
		if (rewards.Contains("Nuts")) return Resources.Load<Sprite>("Images/Resources/nuts n bolts");
		// This check comes after the resource checks, so text that names both a survivor and
		// Planks shows the planks icon.
		if (rewards.Contains("Survivor")) return Resources.Load<Sprite>("Images/Shared/Survivor");
		if (rewards.Contains("Defender")) return Resources.Load<Sprite>("Images/Shared/Defender");
		if (rewards.Contains("Active Powercell")) return Resources.Load<Sprite>("Images/Resources/active powercell");
		if (rewards.Contains("Rotating Gizmo")) return Resources.Load<Sprite>("Images/Resources/rotating gizmo");
		if (rewards.Contains("Hero")) return Resources.Load<Sprite>("Images/Shared/Heroes");

		// Perk rarities are matched by their full bracketed label, so a label that is not listed
		// falls through to the checks below.
		if (rewards.Contains("PERK-UP! (Legendary)")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Legendary");
		if (rewards.Contains("PERK-UP! (Epic)")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Epic");
		if (rewards.Contains("PERK-UP! (Rare)")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Rare");
		if (rewards.Contains("PERK-UP! (Uncommon)")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Uncommon");

		if (rewards.Contains("RE-PERK!")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Generic");

		if (rewards.Contains("FROST-UP!")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Water");
		if (rewards.Contains("AMP-UP!")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Nature");
		if (rewards.Contains("FIRE-UP!")) return Resources.Load<Sprite>("Images/Shared/PerkUp-Fire");

		return null;
	}
}

/*
 * Holds one player's profile: identity, level, three skills each split into a basic and an added
 * part, equipped and inventory item ids, counters, photo URL, achievements and house state. It is
 * filled from server JSON by Parse or from social network data, deep-copies itself through Clone
 * and CopyFrom, and turns item ids into shop items when asked. Reset sets strings to empty and
 * arrays to new empty or zeroed ones.
 */
using System;
using System.Collections.Generic;
using FlirtCity.Character;
using FlirtCity.Rasters17;
using SimpleJSON;
using Social;
using UnityEngine;

public class Player : IDataContainer
{
	public string id { get; private set; }

	public int systemId { get; private set; }

	public int level { get; private set; }

	public bool sex { get; private set; }

	public string name { get; private set; }

	public string surname { get; private set; }

	public int basicK => m_BasicSkills[0];

	public int basicI => m_BasicSkills[1];

	public int basicC => m_BasicSkills[2];

	public int skillsAddK => m_SkillsAdd[0];

	public int skillsAddI => m_SkillsAdd[1];

	public int skillsAddC => m_SkillsAdd[2];

	public string skillsCoefK { get; private set; }

	public string skillsCoefI { get; private set; }

	public string skillsCoefC { get; private set; }

	public int design { get; private set; }

	public int showCount { get; private set; }

	public int winCount { get; private set; }

	public int[] equipedItemsIds => m_EquipedIDs;

	public int[] inventoryItemsIds => m_InventoryIDs;

	public int wish { get; private set; }

	public string photoUrl { get; private set; }

	public AchievementsProgress achievements;

	private int mTryedDesign;

	private int[] m_BasicSkills = new int[3];

	private int[] m_SkillsAdd = new int[3];

	private int[] m_EquipedIDs;

	private int[] m_InventoryIDs;

	public PlayerHouse playerHouse = new PlayerHouse();

	public Player()
	{
		m_BasicSkills = new int[3];
		m_SkillsAdd = new int[3];
		m_EquipedIDs = new int[0];
		m_InventoryIDs = new int[0];
		achievements = new AchievementsProgress();
	}

	public static Player CreateFromJSON(JSONNode json)
	{
		Player player = new Player();
		player.Parse(json);
		return player;
	}

	public Player Clone()
	{
		Player player = new Player();
		player.CopyFrom(this);
		return player;
	}

	public void CopyFrom(Player p)
	{
		// Arrays are cloned so copy and source share no skill or item array. Design, achievements
		// and the house are not copied, so a Clone keeps its own fresh ones.
		m_BasicSkills = p.m_BasicSkills.Clone() as int[];
		m_SkillsAdd = p.m_SkillsAdd.Clone() as int[];
		this.setPhotoURL(p.photoUrl);
		wish = p.wish;
		SetEquipedItems(p.m_EquipedIDs.Clone() as int[]);
		m_InventoryIDs = p.m_InventoryIDs.Clone() as int[];
		showCount = p.showCount;
		winCount = p.winCount;
		skillsCoefK = p.skillsCoefK;
		skillsCoefI = p.skillsCoefI;
		skillsCoefC = p.skillsCoefC;
		id = p.id;
		systemId = p.systemId;
		level = p.level;
		name = p.name;
		surname = p.surname;
		sex = p.sex;
	}

	public void Parse(JSONNode json)
	{
		// id is kept when the key is missing; the other fields are overwritten on every parse.
		if (JsonUtils.HasKey(json, "id"))
		{
			id = json["id"];
		}
		systemId = json["system_id"].AsInt;
		SetEquipedItems(JsonUtils.ToIntArray(json["appearance"]));
		m_InventoryIDs = JsonUtils.ToIntArray(json["inventory"]);
		level = json["level"].AsInt;
		showCount = json["show_count"].AsInt;
		// Only "m" gives true; any other value gives false.
		sex = json["sex"].Value == "m";
		design = json["design"].AsInt;
		ParseSkills(json);
		ParseSocialData(json);
		winCount = json["win_count"].AsInt;
		wish = json["wish"].AsInt;
		if (JsonUtils.HasKey(json, "achivements"))
		{
			achievements.Parse(json["achivements"]);
		}
		if (JsonUtils.HasKey(json, "rooms"))
		{
			playerHouse.ParseRoomState(json["rooms"]);
		}
	}

	public void ParseSkills(JSONNode json)
	{
		m_BasicSkills = JsonUtils.ToIntArray(json["skills"]);
		// skillsAdd is optional; without it the previous added skills stay.
		if (JsonUtils.HasKey(json, "skillsAdd"))
		{
			m_SkillsAdd = JsonUtils.ToIntArray(json["skillsAdd"]);
		}
	}

	public void ParseSocialData(SNUserData userData, bool setSex)
	{
		// Invalid social data throws EmptyUserDataException; an empty id keeps the current one,
		// and sex changes only when setSex is true.
		if (userData.IsInvalid())
		{
			throw new EmptyUserDataException(string.Empty);
		}
		if (!string.IsNullOrEmpty(userData.id))
		{
			SetID(userData.id);
		}
		if (setSex)
		{
			SetSex(userData.male);
		}
		name = userData.firstName;
		surname = userData.lastName;
		setPhotoURL(userData.photoURL);
	}

	public void SetSex(bool value)
	{
		sex = value;
	}

	public void SetID(string value)
	{
		id = value;
	}

	public bool SetLevel(int value)
	{
		// Only raises the level: at level 5, SetLevel(5) and SetLevel(4) return false and change
		// nothing, while SetLevel(6) sets it and returns true.
		if (level >= value)
		{
			return false;
		}
		level = value;
		return true;
	}

	public void SetWish(int value)
	{
		wish = value;
	}

	public void SetEquipedItems(int[] ids)
	{
		// Stores the array given, not a copy, so later changes the caller makes to it show here.
		m_EquipedIDs = ids;
	}

	public int[] GetEquipedItems()
	{
		return m_EquipedIDs;
	}

	public void SetTotalSkills(int[] a_values)
	{
		// a_values needs at least three entries. The totals go into the basic part and the added
		// part is zeroed, so GetTotalSkill returns these values unchanged.
		m_BasicSkills[0] = a_values[0];
		m_BasicSkills[1] = a_values[1];
		m_BasicSkills[2] = a_values[2];
		m_SkillsAdd[0] = 0;
		m_SkillsAdd[1] = 0;
		m_SkillsAdd[2] = 0;
	}

	public ICharacterBattleStats GetTotalBattleStats()
	{
		return new CharacterBattleStatsPOD
		{
			Beauty = GetTotalSkill(0),
			Intellect = GetTotalSkill(1),
			Style = GetTotalSkill(2)
		};
	}

	public int GetTotalSkill(int index)
	{
		// index must be 0 to 2; the total is the basic part plus the added part.
		return m_BasicSkills[index] + m_SkillsAdd[index];
	}

	public int GetBasikSkill(int a_index)
	{
		return m_BasicSkills[a_index];
	}

	public int GetMaxSkill()
	{
		return Mathf.Max(GetTotalSkill(0), GetTotalSkill(1), GetTotalSkill(2));
	}

	public bool HasItem(int id)
	{
		// Null arrays are skipped; an id found in either the equipped or the inventory list
		// counts.
		if (m_EquipedIDs != null && Equiped(id))
		{
			return true;
		}
		if (m_InventoryIDs != null && InInventory(id))
		{
			return true;
		}
		return false;
	}

	public bool Equiped(int id)
	{
		return Array.Exists(m_EquipedIDs, (int element) => element == id);
	}

	public bool InInventory(int id)
	{
		return Array.Exists(m_InventoryIDs, (int element) => element == id);
	}

	public List<Item> GetAllEquiped()
	{
		return Shop.Instance.GetItemsById(m_EquipedIDs);
	}

	public List<Item> GetAllInventory()
	{
		return Shop.Instance.GetItemsById(m_InventoryIDs);
	}

	public List<Item> GetEquipedClothes()
	{
		return Shop.Instance.GetClothesByIds(m_EquipedIDs);
	}

	public List<Item> GetEquipedOrgans()
	{
		return Shop.Instance.GetOrgansByIds(m_EquipedIDs);
	}

	public bool EquipedFurniture(int id)
	{
	    foreach (int i in m_EquipedIDs)
		{
			if (i == id)
				return true;
		}
		return false;
	}

	public List<Furniture> GetEquipedFurnitures()
	{
		return Shop.Instance.GetHouseItemsByIds(m_EquipedIDs);
	}

	public void Reset()
	{
		id = string.Empty;
		systemId = 0;
		level = 0;
		name = string.Empty;
		surname = string.Empty;
		skillsCoefK = string.Empty;
		skillsCoefI = string.Empty;
		skillsCoefC = string.Empty;
		design = 0;
		showCount = 0;
		winCount = 0;
		wish = 0;
		photoUrl = string.Empty;
		// Achievements get a new object, while the house is reset in place, so a held reference to
		// the house still points at this player's house.
		achievements = new AchievementsProgress();
		playerHouse.Reset();
		m_BasicSkills = new int[3];
		m_SkillsAdd = new int[3];
		m_EquipedIDs = new int[0];
		m_InventoryIDs = new int[0];
	}

	private void ParseSocialData(JSONNode json)
	{
		// Later keys win: nameFirst replaces social_name and avatar replaces image_url when both
		// are present.
		if (JsonUtils.HasKey(json, "image_url"))
		{
			setPhotoURL(json["image_url"]);
		}
		if (JsonUtils.HasKey(json, "social_name"))
		{
			name = json["social_name"];
		}
		if (JsonUtils.HasKey(json, "nameFirst"))
		{
			name = json["nameFirst"];
		}
		if (JsonUtils.HasKey(json, "nameLast"))
		{
			surname = json["nameLast"];
		}
		if (JsonUtils.HasKey(json, "avatar"))
		{
			setPhotoURL(json["avatar"]);
		}
	}

	private void setPhotoURL(string value)
	{
		this.photoUrl = FixPhotoURL(value);
	}

	public static string FixPhotoURL(string value)
	{
		// A value without "://" is taken as a path on the game server and prefixed with the server
		// URL, so "img/a.png" becomes the server URL followed by "img/a.png"; null, empty and full
		// URLs come back unchanged.
		if (!string.IsNullOrEmpty(value) && value.IndexOf("://") < 0)
		{
			value = Communication.RequestURL.serverURL + value;
		}
		return value;
	}
}

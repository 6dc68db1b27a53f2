/*
 * Loads the item, charge and login-reward catalogues on first use of Instance, scales their values
 * in place, and sorts the items into lists by type that share the same objects. It also keeps the
 * promotion given to ParseActivity. IsActivityAlive checks it against saved server and login times
 * and drops it once it has expired, and every gift lookup runs that check first. SaveGift turns
 * gifts into GameAttribute changes. GetValue and SetValue keep integers in PlayerPrefs as encoded
 * strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Tools;

public class ItemManager {

    public List<ItemCharge> listRMB;
    public List<ItemCharge> listEcoin;
    public List<ItemCharge> listVigour;

    public List<ItemNormal> listClothesMale;
    public List<ItemNormal> listClothesFemale;
    public List<ItemNormal> listInGame;
    public List<ItemNormal> listStartGame;
    public List<ItemNormal> listCharacter;
    public List<ItemNormal> listProp;
    /// <summary>
    /// The same list object the mapper parsed, so it also holds types that no list by type
    /// receives.
    /// </summary>
    public List<ItemNormal> listAllNormal;

    /// <summary>
    /// Null when no promotion is loaded, or after IsActivityAlive finds it expired.
    /// </summary>
    public ActivityMapper activity;

    public LoginRewardMapper loginReward;

    private static ItemManager instance;
    public static ItemManager Instance {
        get {
            if (instance == null) {
                instance = new ItemManager();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// The next Instance call builds a new manager, rereads all the JSON and starts with no
    /// activity.
    /// </summary>
    public static void Destory() {
        instance = null;
    }

    /// <summary>
    /// Linear search in which the first item in file order wins on a shared id; it returns null
    /// before loading or when nothing matches.
    /// </summary>
    public Item GetItemById(int id) {
        if (listAllNormal == null) {
            return null;
        }
        for (int i = 0; i < listAllNormal.Count; ++i) {
            if (id == listAllNormal[i].id) {
                return listAllNormal[i];
            }
        }
        return null;
    }

    public ItemEffectType GetItemEffectTypeById(int id) {
        if (listAllNormal == null) {
            return ItemEffectType.NONE;
        }
        for (int i = 0; i < listAllNormal.Count; ++i) {
            if (id == listAllNormal[i].id) {
                return listAllNormal[i].effectType;
            }
        }
        return ItemEffectType.NONE;
    }

    /////////////////////////////////////////////////////////////////
    //Get & Set
    /////////////////////////////////////////////////////////////////

    public static int GetValue(string key) {
        return GetValue(key, 0);
    }

    /// <summary>
    /// A missing key is written with the default, so it exists from then on. A stored empty string
    /// returns the default without rewriting it. Any other value goes through
    /// EncryptUtil.DecryptDES and then int.Parse, which throws if the result is not an integer.
    /// </summary>
    public static int GetValue(string key, int def) {
        if (!PlayerPrefs.HasKey(key)) {
            SetValue(key, def);
            return def;
        }
        string value = PlayerPrefs.GetString(key);
        if (value == null || value.Equals(string.Empty)) {
            return def;
        }
        value = EncryptUtil.DecryptDES(value); 
		return int.Parse(value);
    }

	public static void SetValue(string key, int value) {
        PlayerPrefs.SetString(key, EncryptUtil.EncryptDES(value));
        PlayerPrefs.Save();
    }

    private void Init() {

        //===================item list start===================
        listRMB = new List<ItemCharge>();
        listEcoin = new List<ItemCharge>();
        listVigour = new List<ItemCharge>();

        listClothesMale = new List<ItemNormal>();
        listClothesFemale = new List<ItemNormal>();
        listInGame = new List<ItemNormal>();
        listStartGame = new List<ItemNormal>();
        listCharacter = new List<ItemNormal>();
        listProp = new List<ItemNormal>();

        TextAsset file = Resources.Load("Json/item_list", typeof(TextAsset)) as TextAsset;
        ItemJsonMapper jsonData = JsonMapper.ToObject<ItemJsonMapper>(file.text);
        listAllNormal = jsonData.list;
        int count = jsonData.list.Count;
        for (int i = 0; i < count; ++i) {
            ItemNormal item = jsonData.list[i];
            // Scaling happens here, in place, so every list holds scaled values and callers must
            // use the accessors rather than the raw fields.
            item.Encrypt();
            switch (jsonData.list[i].type) {
                case ItemType.MALE:
                    listClothesMale.Add(jsonData.list[i]);
                    break;
                case ItemType.FEMALE:
                    listClothesFemale.Add(jsonData.list[i]);
                    break;
                // IN_GAME and START_GAME items go to their own list and to listProp; types not
                // named here live only in listAllNormal.
                case ItemType.IN_GAME:
                    listInGame.Add(jsonData.list[i]);
                    listProp.Add(jsonData.list[i]);
                    break;
                case ItemType.START_GAME:
                    listStartGame.Add(jsonData.list[i]);
                    listProp.Add(jsonData.list[i]);
                    break;
                case ItemType.CHARACTER:
                    listCharacter.Add(jsonData.list[i]);
                    break;
            }
        }
        //===================item list end===================

        //===================charge list start===================
        TextAsset chargeFile = Resources.Load("Json/charge_list_" + PlatformManager.platform, typeof(TextAsset)) as TextAsset;
        ChargeJsonMapper chargeJsonData = JsonMapper.ToObject<ChargeJsonMapper>(chargeFile.text);
        int chargeCount = chargeJsonData.list.Count;
        for (int i = 0; i < chargeCount; ++i) {
            ItemCharge item = chargeJsonData.list[i];
            item.Encrypt();
            switch (chargeJsonData.list[i].type) {
                case ItemType.RMB:
                    listRMB.Add(chargeJsonData.list[i]);
                    break;
                case ItemType.E_COIN:
                    listEcoin.Add(chargeJsonData.list[i]);
                    break;
                case ItemType.VIGOUR:
                    listVigour.Add(chargeJsonData.list[i]);
                    break;
            }
        }
        //===================charge list end===================

        TextAsset loginFile = Resources.Load("Json/login_reward_list", typeof(TextAsset)) as TextAsset;
        loginReward = JsonMapper.ToObject<LoginRewardMapper>(loginFile.text);
        loginReward.Encrypt();
    }

    /// <summary>
    /// Null clears the promotion; any other string is parsed and scaled once, replacing the earlier
    /// promotion.
    /// </summary>
    public void ParseActivity(string jsonStr) {
        if (jsonStr == null) {
            activity = null;
        } else {
            activity = JsonMapper.ToObject<ActivityMapper>(jsonStr);
            activity.Encrypt();
        }
    }

    public bool IsActivityAlive() {
        if (activity == null) {
            return false;
        }

        // Start and end are stored in milliseconds and are turned into seconds here.
        double start = double.Parse(activity.start) / 1000.0;
        double end = double.Parse(activity.end) / 1000.0;

        string currentStr = PlayerPrefs.GetString("CurrentServerTimeKey", null);
        string loginStr = PlayerPrefs.GetString("LoginLocalTimeKey", null);
        // Without both saved times nothing can be checked, so the promotion counts as inactive but
        // is not dropped.
        if (string.IsNullOrEmpty(currentStr) || string.IsNullOrEmpty(loginStr)) {
            return false;
        }

        double server = double.Parse(currentStr) / 1000.0; 
        // Outside the window by server time, the promotion is dropped so later calls fail at the
        // null check.
        if (server < start || server > end) {
            activity = null;
            return false;
        }
        // The login time is not divided by 1000; it is taken in the units
        // GameAttribute.ConvertDateTimeInt returns.
        double login = double.Parse(loginStr);
        double current = GameAttribute.ConvertDateTimeInt(DateTime.Now);

        //check local time, lese return false
        if (current - login + server > end) {
            activity = null;
            return false;
        }
        return true;
    }

    public bool IsGiftAlive() {
        if (!IsActivityAlive()) {
            return false;
        }
        if (activity.giftBag == null || activity.giftBag.list == null || activity.giftBag.list.Count == 0) {
            return false;
        }
        return true;
    }

    public bool IsGiftListAlive() {
        if (!IsActivityAlive()) {
            return false;
        }
        // Only the presence of bags is checked, not what each bag holds.
        if (activity.listGiftBag == null || activity.listGiftBag.Count == 0) {
            return false;
        }
        return true;
    }

    public bool IsFreeGiftAlive() {
        if (!IsActivityAlive()) {
            return false;
        }
        if (activity.freeGiftBag == null || activity.freeGiftBag.list == null || activity.freeGiftBag.list.Count == 0) {
            return false;
        }
        return true;
    }

    public ItemType GetGiftType(Gift gift) {
        // A missing gift, or one whose real count is zero or less, grants nothing.
        if (gift == null || gift.Count() <= 0) {
            return ItemType.NONE;
        }
        int id = gift.id;
        // Ids -1 and -2 map straight to E_COIN and RMB without a catalogue lookup.
        if (id == -1) {
            return ItemType.E_COIN;
        } else if (id == -2) {
            return ItemType.RMB;
        } else {
            Item item = Instance.GetItemById(id);
            if (item == null) {
                return ItemType.NONE;
            }
            
            // Only opened items of these four types can be granted; IN_GAME items and unknown ids
            // give NONE.
            if (item.type == ItemType.MALE || item.type == ItemType.FEMALE || item.type == ItemType.CHARACTER || item.type == ItemType.START_GAME) {
				if (((ItemNormal) item).opened == 1) {
					return item.type;
				} else {
                    return ItemType.NONE;
				}
            }
            return ItemType.NONE;
        }
    }

    /// <summary>
    /// Ids -1 and -2 add the real count to a charge value. MALE, FEMALE and CHARACTER items are set
    /// to 1 only while their value is 0, so repeats add nothing. START_GAME items add the real
    /// count. Counts must be scaled, because Count divides by three.
    /// </summary>
    public static void SaveGift(List<Gift> list) {
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                Gift g = list[i];
                int id = g.id;
                //only charge Item or normal Item
                ItemType type = ItemManager.Instance.GetGiftType(g);
                if (type == ItemType.NONE) {
                    continue;
                } else if (id == -1 || id == -2) {
                    GameAttribute.instance.ChangeChargeValue(type, g.Count());
                } else if (type == ItemType.MALE || type == ItemType.FEMALE || type == ItemType.CHARACTER) {
                    if (GameAttribute.instance.GetNormalValue(id) == 0) {
                        GameAttribute.instance.ChangeNormalValue(id, 1);
                    }
                } else if (type == ItemType.START_GAME) {
                    GameAttribute.instance.ChangeNormalCount(id, g.Count());
                }
            }
        }
    }

    /// <summary>
    /// Returns the first listFirst gift with this id, or null when the promotion is not alive.
    /// </summary>
    public Gift GetGiftFirstById(int id) {
        if (!IsActivityAlive()) {
            return null;
        }
        List<Gift> list = activity.listFirst;
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                if (id == list[i].id) {
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetGiftFirstById, but over listCharge.
    /// </summary>
    public Gift GetGiftChargeById(int id) {
        if (!IsActivityAlive()) {
            return null;
        }
        List<Gift> list = activity.listCharge;
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                if (id == list[i].id) {
                    return list[i];
                }
            }
        }
        return null;
    }
}

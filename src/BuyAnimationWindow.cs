/*
 * Plays the shop chest-opening reveal for either one reward or ten, filling pooled ShopCard
 * objects from the server reward data and then showing them in timed steps with box lighting, card
 * glows, a speech bubble and an NPC portrait. ShowOneAnimation and ShowTenAnimation reset the
 * per-purchase soulstone state and start the matching coroutine on LobbyManager. Each coroutine
 * sorts every reward by its integer type: below 500 is a character, below 1500 is a weapon, and
 * anything higher is magic or an inventory item. It then picks a box and a highlight, and
 * activates the window last. ShutDownAnimation works in two passes when non-new characters were
 * drawn. The first call swaps those cards for reward icons, and a later call hides everything and
 * calls LetsConfirmAll. OnEnable and OnDisable switch between the lobby's normal and direct camera
 * sets while the window is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using AssetBundles;

public class BuyAnimationWindow : MonoBehaviour {

  public GameObject normalBox;
  public GameObject illerBox;
  public GameObject characSoulInformLabelObj;
  public UISprite normalBoxLightSprite;
  public UISprite illerBoxLightSprite;
  public MySprite illerMySprite;
  public ShopCard[] shopCards;
  public UISprite forIllerDepthSprite;
  public UISprite speachBubbleSprite;
  public UISprite speachBubbleTailSprite;
  public UILabel speachLabel;
  public GameObject exitButton;
  public GameObject centerStarsObj;

  /// <summary>
  /// Pool of instantiated ShopCard prefabs, created lazily and never removed. The single reveal
  /// uses only index 0, and the ten reveal uses index i for reward i.
  /// </summary>
  List<ShopCard> _genedShopCards = null;

  /// <summary>
  /// Each entry is {card index, character type} for a character reward that was not new.
  /// ShutDownAnimation turns these into icons, then clears the list.
  /// </summary>
  List<int[]> _characSoulstoneList = null;
  /// <summary>
  /// Set by the show coroutines and read by ShutDownAnimation to choose between its icon pass and
  /// its final hide pass.
  /// </summary>
  bool _isThereCharacSoulstone = false;
  /// <summary>
  /// Last character id passed to GetCharacAtlas as the previous id. Awake starts it at -1.
  /// </summary>
  int _preCharacId;

  /// <summary>
  /// Pooled RewardItem icons, one slot per soulstone entry. ShutDownAnimation grows it on demand,
  /// and the final pass hides every item in it.
  /// </summary>
  List<RewardItem> _characSoulstoneIconItem = null;

  void OnDestroy()
  {
    DestroyLink.Play(this);
  }

  void Awake()
  {
    _preCharacId = -1;
    _characSoulstoneIconItem = new List<RewardItem>();
  }

  void OnEnable()
  {
    // The soulstone info label is only turned on by the first ShutDownAnimation pass, so it starts
    // hidden each time the window opens.
    characSoulInformLabelObj.SetActive(false);

    // While this window is active, the normal lobby cameras are disabled and the direct camera
    // objects are enabled. OnDisable reverses both.
    foreach (var tCam in LobbyManager.Instance.normalCams)
    {
      tCam.enabled = false;
    }
    foreach (var tCam in LobbyManager.Instance.directCams)
    {
      tCam.gameObject.SetActive(true);
    }
  }

  void OnDisable()
  {
    foreach (var tCam in LobbyManager.Instance.normalCams)
    {
      tCam.enabled = true;
    }
    foreach (var tCam in LobbyManager.Instance.directCams)
    {
      tCam.gameObject.SetActive(false);
    }
  }

  public void ShutDownAnimation()
  {
    // First pass, taken only when the last reveal recorded non-new characters. It clears the flag,
    // so the next call takes the hide branch.
    if (_isThereCharacSoulstone)
    {
      _isThereCharacSoulstone = false;

      characSoulInformLabelObj.SetActive(true);

      // Moves the NPC sprite 3000 units to the right and hides it, so it is gone before the icons
      // appear.
      illerMySprite.transform.localPosition = Vector3.right * 3000f;
      illerMySprite.gameObject.SetActive(false);

      for (int i = 0; i < _characSoulstoneList.Count; ++i)
      {
        RewardItem curRI = null;
        // Grows the icon pool only when slot i does not exist yet. A new icon gets a smokeEffect
        // child scaled by 16 and a Parent component. The next line then reads the same object back
        // from slot i.
        if (_characSoulstoneIconItem.Count <= i)
        {
          curRI = GameManager.Instance.LoadPrefab("Lobby/Prefabs/rewardItem", this.transform, Vector3.zero, Vector3.one).GetComponent<RewardItem>();
          _characSoulstoneIconItem.Add(curRI);
          GameManager.Instance.LoadPrefab("Lobby/Prefabs/smokeEffect", curRI.transform, Vector3.zero, Vector3.one * 16f);
          curRI.gameObject.AddComponent<Parent>();
        }
        curRI = _characSoulstoneIconItem[i];
        curRI.gameObject.SetActive(true);

        // Element [1] of the entry is the character type, and [0] is the card index it came from.
        CharacterInform ci = GameManager.Instance.characterInform[_characSoulstoneList[i][1]];

        int exp = ci.EvolveExp;
        int evLv = CharacBookLobby.GetEvolveLevel(exp);
        int exceptedExp = exp - CharacBookLobby.GetNeedExp(evLv);
        // Subtracts the experience needed for the current evolve level from EvolveExp. The rank-up
        // icon shows when fewer than 10 points remain past that threshold. For example, with a
        // need of 100, EvolveExp 105 gives 5 and shows the icon, while 115 gives 15 and hides it.
        if (exceptedExp < 10)
        {
          curRI.rankUpIcon.SetActive(true);
        }
        else
        {
          curRI.rankUpIcon.SetActive(false);
        }

        curRI.rewardType = _characSoulstoneList[i][1];
        StageInformLobby.Instance.GetRewardsIcon(curRI, 10, -1, 150f, false);
        int gotcardI = _characSoulstoneList[i][0];
        // The icon takes the card's local position and the card is hidden, so the icon appears
        // where the card was.
        curRI.transform.localPosition = _genedShopCards[gotcardI].transform.localPosition;

        _genedShopCards[gotcardI].gameObject.SetActive(false);
      }

      // Cleared so that a repeated call does not rebuild icons from stale entries.
      _characSoulstoneList.Clear();
    }
    else
    {
      // Final pass: hides every icon, the window (which fires OnDisable and restores the cameras)
      // and every pooled card, then hands control to LobbyManager.LetsConfirmAll.
      foreach (var tRI in _characSoulstoneIconItem)
      {
        tRI.gameObject.SetActive(false);
      }
      this.gameObject.SetActive(false);
      foreach (var tCX in _genedShopCards)
      {
        tCX.gameObject.SetActive(false);
      }

            LobbyManager.Instance.LetsConfirmAll();
    }
  }

  public void ShowOneAnimation(bool isGoodBox, List<ResourceData> rewardData)
  {
    // Reset before the coroutine starts, so ShutDownAnimation only sees results from this
    // purchase.
    _isThereCharacSoulstone = false;
    _characSoulstoneList = new List<int[]>();
    ConnectServer.Instance.ShowConnecting(); // for png loading
    // Runs on LobbyManager, so the coroutine can start while this object is still inactive. The
    // coroutine activates the window itself after setup.
    LobbyManager.Instance.StartCoroutine(_ShowOneAnimation(isGoodBox, rewardData));
  }
  IEnumerator _ShowOneAnimation(bool isGoodBox, List<ResourceData> rewardData)
  {
    yield return null;
    forIllerDepthSprite.depth = 0;
    // Guarantees at least one pooled card. The single reveal always uses card 0.
    if (_genedShopCards == null)
    {
      _genedShopCards = new List<ShopCard>();
    }
    if (_genedShopCards.Count <= 0)
    {
      GameObject newCardObj = GameManager.Instance.LoadPrefab("Lobby/Prefabs/ShopCard", this.transform, Vector3.zero, Vector3.one);
      newCardObj.SetActive(false);
      _genedShopCards.Add(newCardObj.GetComponent<ShopCard>());
    }

    illerMySprite.GetComponent<LPositionAnimation>().enabled = true;
    ShopCard aShopCard = _genedShopCards[0];
    aShopCard.transform.GetChild(0).GetComponent<LRotationAnimation>().enabled = true;

    LPositionAnimation curLPosAni = aShopCard.GetComponent<LPositionAnimation>();
    // Position keyframes for the single card: origin, then up to y 100, then settling at y 60.
    // Scale keyframe 1 is full size here, compared with 0.6 in the ten-card layout.
    curLPosAni.localPos[0] = new Vector3(0f, 0f, -10f);
    curLPosAni.localPos[1] = new Vector3(0f, 100f, -10f);
    curLPosAni.localPos[2] = new Vector3(0f, 60f, -10f);
    aShopCard.GetComponent<LScaleAnimation>().localScale[1] = Vector3.one;

    // The single reveal drives the normal box through its SetActiveTimer, with timer[1] set to 4
    // seconds. The ten reveal disables this timer instead.
    normalBox.GetComponent<SetActiveTimer>().enabled = true;
    normalBox.GetComponent<SetActiveTimer>().timer[1] = 4f;
    GameObject curBox = null;

    bool isGenIller = false;
    int illerId = 0;
    string illerSayStr = string.Empty;

    int grade = 0;
    illerBox.SetActive(false);
    normalBox.SetActive(false);
    // Only the first reward entry is read. Types below 500 are characters, types below 1500 are
    // weapons with id type minus 1000, and all others go to the magic branch with id type minus
    // 10000.
    int type = ConnectServer.Instance.GetIntRewardType(rewardData[0]);
    if (type < 500)
    {
      bool isNewCharac = false;

      // A type with no character info falls back to 408. That value also selects a localized
      // placeholder name further down.
      if (GameManager.Instance.characterInform[type] == null)
      {
        type = 408;
      }

      // A character counts as new when a charac-type lobby popup for this id, holding {id, preExp,
      // curExp}, moved it from an evolve level below 1 to exactly level 1. For example, preExp at
      // level 0 and curExp at level 1 gives a new character with the NPC box.
      for (int popI = 0; popI < PlayerData.Instance.lobbyPopupDataList.Count; ++popI)
      {
        LobbyPopupData popupData = PlayerData.Instance.lobbyPopupDataList[popI];
        if (popupData.type == LobbyPopupType.charac)
        {
          object [] datas = popupData.dataObj as object[];

          int characId = (int)(datas[0]);
          int preExp = (int)(datas[1]);
          int curExp = (int)(datas[2]);
          int preLevel = CharacBookLobby.GetEvolveLevel(preExp);
          int curLevel = CharacBookLobby.GetEvolveLevel(curExp);
          if (curLevel == 1 && curLevel > preLevel && characId == type)
          {
            isGenIller = true;
            illerId = GameManager.Instance.characterInform[type].classType.Value;
            illerSayStr = Localization.Get("@BuyAnimationCharacDialog0");
            curBox = illerBox;
            isNewCharac = true;
            break;
          }
        }
      }
      // A non-new character is queued as a soulstone at card index 0 and uses the normal box.
      if (isNewCharac == false)
      {
        _isThereCharacSoulstone = true;
        _characSoulstoneList.Add(new int[] {0, type});
        isGenIller = false;
        curBox = normalBox;
      }

      grade = GameManager.Instance.GetCharacGrade(type);
      aShopCard.cardBackJewelSprite.spriteName = "cardJewel0";
      // Integer division maps character grades to card backs: grades 1–2 give card_Back0, 3–4 give
      // card_Back1, and 5–6 give card_Back2.
      aShopCard.cardBackSprite.spriteName = "card_Back" + ((grade - 1) / 2);
      aShopCard.objSprite.gameObject.SetActive(false);
      aShopCard.lobbyCharacSprite.gameObject.SetActive(true);

      if (type == 408)
      {
        aShopCard.nameLabel.text = Localization.Get("@BuyAnimationCharacDialog1");
      }
      else
      {
        aShopCard.nameLabel.text = GameManager.Instance.GetCharacName(type);
      }
      aShopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(type);
      GameManager.Instance.GetCharacAtlas(type, _preCharacId,
        (UIAtlas getAtlas) =>
      {
        aShopCard.lobbyCharacSprite.atlas = getAtlas;
        aShopCard.lobbyCharacSprite.CharacName = GameManager.Instance.s_CharacNames[type];
      });
      _preCharacId = type;

      // Shifts the character sprite down by 0.75 of its height.
      aShopCard.lobbyCharacSprite.transform.localPosition = Vector3.down * aShopCard.lobbyCharacSprite.spriteSize.y * 0.5f * 1.5f;
      aShopCard.bgSprite.spriteName = "bg_CharacCard" + GameManager.Instance.characterInform[type].classType.Value;
      // The first grade star objects are shown and the remaining ones are hidden.
      for (int i = 0; i < grade; ++i)
      {
        aShopCard.grades[i].gameObject.SetActive(true);
      }
      for (int i = grade; i < aShopCard.grades.Length; ++i)
      {
        aShopCard.grades[i].gameObject.SetActive(false);
      }
    }
    else if (type < 1500)
    {
      int weaponId = type - 1000;
      grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(weaponId);
      // A weapon of grade 4 or higher gets the NPC box. The NPC is the class of the first
      // WeaponBase on the prefab whose mustClassType is below 8. Otherwise it is a random id from
      // 0 to 7, because Random.Range with int arguments excludes the maximum.
      if (grade >= 4)
      {
        isGenIller = true;
        bool isExistGoodClass = false;
        int goodClassId = 0;
        GameObject weaponObj = Resources.Load("Weapons/Prefabs/" + weaponId) as GameObject;
        foreach (var tweaponScript in weaponObj.GetComponents<WeaponBase>())
        {
          if (tweaponScript.mustClassType < 8)
          {
            isExistGoodClass = true;
            goodClassId = tweaponScript.mustClassType;
            break;
          }
        }
        if (isExistGoodClass == true)
        {
          illerId = goodClassId;
          illerSayStr = Localization.Get("@BuyAnimationCharacDialog2");
        }
        else
        {
          illerId = Random.Range(0, 8);
          illerSayStr = Localization.Get("@BuyAnimationCharacDialog3");
        }
        curBox = illerBox;
      }
      else
      {
        isGenIller = false;
        curBox = normalBox;
      }

      aShopCard.cardBackJewelSprite.spriteName = "cardJewel1";
      // Weapon backs use grade / 2, so grade 2 or 3 gives card_Back1 and grade 4 or 5 gives
      // card_Back2.
      aShopCard.cardBackSprite.spriteName = "card_Back" + grade / 2;
      aShopCard.objSprite.gameObject.SetActive(true);
      aShopCard.lobbyCharacSprite.gameObject.SetActive(false);

      aShopCard.nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(weaponId);
      aShopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(weaponId);

      GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) =>
      {
        aShopCard.objSprite.atlas = atlas;
        aShopCard.objSprite.spriteName = weaponId.ToString();
        aShopCard.objSprite.MakePixelPerfect();
        aShopCard.objSprite.transform.localScale = Vector3.one * 1.25f;
      });

      aShopCard.bgSprite.spriteName = "bg_WeaponCard";
      for (int i = 0; i < grade; ++i)
      {
        aShopCard.grades[i].gameObject.SetActive(true);
      }
      for (int i = grade; i < aShopCard.grades.Length; ++i)
      {
        aShopCard.grades[i].gameObject.SetActive(false);
      }
    }
    else
    {
      int magicId = type - 10000;
      int itemId = type;
      grade = Singleton<MagicDataManager>.Instance.GetGrade(magicId);
      // Magic of grade 3 or higher gets the NPC box with a random NPC id from 0 to 7.
      if (grade >= 3)
      {
        isGenIller = true;
        illerId = Random.Range(0, 8);
        illerSayStr = Localization.Get("@BuyAnimationCharacDialog4");
        curBox = illerBox;
      }
      else
      {
        isGenIller = false;
        curBox = normalBox;
      }

      aShopCard.cardBackJewelSprite.spriteName = "cardJewel2";
      // Grade 3 and up always uses card_Back2. Lower grades use grade minus 1, so grade 1 gives
      // back 0 and grade 2 gives back 1.
      if (grade >= 3)
      {
        aShopCard.cardBackSprite.spriteName = "card_Back2";
      }
      else
      {
        aShopCard.cardBackSprite.spriteName = "card_Back" + (grade - 1);
      }
      aShopCard.objSprite.gameObject.SetActive(true);
      aShopCard.lobbyCharacSprite.gameObject.SetActive(false);

      // A grade above 10 is shown as an inventory item named by the full type. The count is
      // appended on a second line when it is above 1, and no grade stars are shown. Lower grades
      // are shown as magic from the artifact atlas.
      if (grade > 10)
      {
        aShopCard.nameLabel.text = Singleton<InventoryDataManager>.Instance.GetItemName(itemId);
        aShopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(itemId);

        int rewardCount = ConnectServer.Instance.GetIntRewardCount(rewardData[0]);
        if (rewardCount > 1)
        {
          aShopCard.nameLabel.text += "\nx" + rewardCount;
        }
        aShopCard.objSprite.atlas = LobbyManager.Instance.inventoryAtlas;
        aShopCard.objSprite.spriteName = itemId.ToString();
        for (int i = 0; i < aShopCard.grades.Length; ++i)
        {
          aShopCard.grades[i].gameObject.SetActive(false);
        }
      }
      else
      {
        aShopCard.nameLabel.text = Singleton<MagicDataManager>.Instance.GetMagicName(magicId);
        aShopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(magicId + 1);
        aShopCard.objSprite.atlas = LobbyManager.Instance.artifactAtlas;
        aShopCard.objSprite.spriteName = magicId.ToString();
        for (int i = 0; i < grade; ++i)
        {
          aShopCard.grades[i].gameObject.SetActive(true);
        }
        for (int i = grade; i < aShopCard.grades.Length; ++i)
        {
          aShopCard.grades[i].gameObject.SetActive(false);
        }
      }
      aShopCard.objSprite.MakePixelPerfect();
      aShopCard.objSprite.transform.localScale = Vector3.one * 2f;

      aShopCard.bgSprite.spriteName = "bg_MagicCard";
    }

    // Loads the NPC portrait texture from the asset bundle by id. Once loaded, a GameManager
    // coroutine waits for the sprite material before assigning the texture.
    if (isGenIller)
    {
      print("Name = LobbyNPC_" + illerId + "_N");
      AssetBundleManager.LoadAsset("LobbyNPC_" + illerId + "_N", (Texture2D tex) =>
      {
        GameManager.Instance.StartCoroutine(WaitSettingIllerSpriteMaterial(tex));
      });

      speachLabel.text = illerSayStr;
      // The bubble is the label size plus 100 on each axis, and the tail is placed from that size.
      // For example, a 400x200 bubble puts the tail at (50, 190).
      speachBubbleSprite.localSize = speachLabel.localSize + Vector2.one * 100f;
      speachBubbleSprite.transform.localPosition = new Vector3(-115f, -2f, 0f);
      speachBubbleTailSprite.transform.localPosition = new Vector2(speachBubbleSprite.localSize.x * 0.5f - 150f, speachBubbleSprite.localSize.y - 10f);

      aShopCard.goodAniObj.SetActive(true);
      // The card object goes into particles slot 1 of the chosen box's SetActiveTimer for an NPC
      // reveal, and into slot 0 otherwise.
      curBox.GetComponent<SetActiveTimer>().particles[1] = aShopCard.gameObject;
    }
    else
    {
      aShopCard.goodAniObj.SetActive(false);
      curBox.GetComponent<SetActiveTimer>().particles[0] = aShopCard.gameObject;
    }

    // A good box turns on the center stars and gives both box lights a warm tint. Otherwise the
    // stars are off and the lights are grey.
    if (isGoodBox)
    {
      centerStarsObj.SetActive(true);
      illerBoxLightSprite.color = new Color32(255, 210, 140, 255);
      normalBoxLightSprite.color = new Color32(255, 210, 140, 255);
    }
    else
    {
      centerStarsObj.SetActive(false);
      illerBoxLightSprite.color = new Color32(223, 223, 223, 255);
      normalBoxLightSprite.color = new Color32(223, 223, 223, 255);
    }

    // The last character of the card-back sprite name is parsed as a digit to pick the glow tween
    // colors. Only 0, 1 and 2 have cases, so any other digit leaves the tween colors as they were.
    switch (int.Parse (aShopCard.cardBackSprite.spriteName [aShopCard.cardBackSprite.spriteName.Length - 1].ToString()))
    {
      case 0: 
        aShopCard.cardLightTweenColor.from = new Color32 (219, 124, 94, 255); 
        aShopCard.cardLightTweenColor.to = new Color32 (219, 124, 94, 0);
        break;
      case 1: 
        aShopCard.cardLightTweenColor.from = new Color32 (181, 181, 181, 255); 
        aShopCard.cardLightTweenColor.to = new Color32 (181, 181, 181, 0);
        break;
      case 2: 
        aShopCard.cardLightTweenColor.from = new Color32 (255, 218, 37, 255); 
        aShopCard.cardLightTweenColor.to = new Color32 (255, 218, 37, 0);
        break;
    }

    // Ends the connecting indicator shown by ShowOneAnimation. The box and the window are
    // activated only after the card is fully filled.
    ConnectServer.Instance.ShutdownConnecting();
    curBox.SetActive(true);
    this.gameObject.SetActive(true);

    if (isGenIller)
    {
      // For an NPC reveal, waits 2.25 seconds plus the box's timer[0], then adds 1 to the card
      // light's alpha. For example, a timer[0] of 1 means a 3.25-second wait.
      yield return new WaitForSeconds (2.25f + curBox.GetComponent<SetActiveTimer>().timer[0]);
      aShopCard.cardLightTweenColor.GetComponent<UISprite> ().color += new Color (0, 0, 0, 1);
    }
  }

  /// <summary>
  /// Polls once per frame until the MySprite has a material. It then sets the texture, copies the
  /// texture size into spriteSize and calls Awake again so the sprite uses the new size.
  /// </summary>
  IEnumerator WaitSettingIllerSpriteMaterial(Texture2D tex)
  {
    while (illerMySprite.spriteMaterial == null)
    {
      yield return null;
    }
    illerMySprite.spriteMaterial.mainTexture = tex;
    illerMySprite.spriteSize.x = illerMySprite.spriteMaterial.mainTexture.width;
    illerMySprite.spriteSize.y = illerMySprite.spriteMaterial.mainTexture.height;
    illerMySprite.Awake();
  }

  /// <summary>
  /// Hides every pooled card first, so cards left from an earlier reveal are not visible before
  /// their turn.
  /// </summary>
  public void ShowTenAnimation(bool isGoodBox, List<ResourceData> rewardDatas)
  {
    _isThereCharacSoulstone = false;
    _characSoulstoneList = new List<int[]>();

    if (_genedShopCards != null)
    {
      foreach (var tShopCard in _genedShopCards)
      {
        tShopCard.gameObject.SetActive(false);
      }
    }
    ConnectServer.Instance.ShowConnecting(); // for png loading
    LobbyManager.Instance.StartCoroutine(_ShowTenAnimation(isGoodBox, rewardDatas));
  }

  IEnumerator _ShowTenAnimation(bool isGoodBox, List<ResourceData> rewardDatas)
  {
    // The NPC is held still and the exit button stays hidden until the end of the reveal sequence.
    illerMySprite.GetComponent<LPositionAnimation>().enabled = false;

    exitButton.SetActive(false);

    yield return null;
    // Depth 30 here, compared with 0 in the single reveal.
    forIllerDepthSprite.depth = 30;
    if (_genedShopCards == null)
    {
      _genedShopCards = new List<ShopCard>();
    }

    GameObject curBox = normalBox;
    // The ten reveal times its own steps below, so the box's SetActiveTimer is disabled.
    curBox.GetComponent<SetActiveTimer>().enabled = false;
    if (isGoodBox)
    {
      centerStarsObj.SetActive(true);
      normalBoxLightSprite.color = new Color32(255, 210, 140, 255);
    }
    else
    {
      centerStarsObj.SetActive(false);
      normalBoxLightSprite.color = new Color32(223, 223, 223, 255);
    }

    illerBox.SetActive(false);
    int newCharacCount = 0;
    int goodWeaponCount = 0;
    int goodMagicCount = 0;
    int goodItemCount = 0;
    // Grid of five cards per row, 320 apart. X runs -640, -320, 0, 320, 640, and the next step to
    // 960 passes 700 and wraps to the lower row at y -170. Cards 0–4 sit at y 170 and cards 5–9 at
    // y -170.
    Vector3 targetPos = new Vector3(-640f, 170f, -10f);
    List<int> niceCardIdxList = new List<int>();
    int lastGoodIdx = 0;
    // Exactly ten reward entries are read, so rewardDatas needs at least ten.
    for (int i = 0; i < 10; ++i)
    {
      ResourceData rd = rewardDatas[i];
      if (_genedShopCards.Count <= i)
      {
        GameObject newCardObj = GameManager.Instance.LoadPrefab("Lobby/Prefabs/ShopCard", this.transform, Vector3.zero, Vector3.one);
        newCardObj.SetActive(false);
        _genedShopCards.Add(newCardObj.GetComponent<ShopCard>());
      }

      ShopCard shopCard = _genedShopCards[i];
      LPositionAnimation curLPosAni = shopCard.GetComponent<LPositionAnimation>();
      curLPosAni.localPos[0] = new Vector3(0f, 0f, -10f);
      curLPosAni.localPos[1] = targetPos;
      curLPosAni.localPos[2] = targetPos;
      shopCard.GetComponent<LScaleAnimation>().localScale[1] = Vector3.one * 0.6f;
      targetPos += Vector3.right * 320f;
      if (targetPos.x > 700f)
      {
        targetPos = new Vector3(-640f, -170f, -10f);
      }

      int grade = 0;
      int type = ConnectServer.Instance.GetIntRewardType(rd);
      if (type < 500)
      {
        bool isNewCharac = false;

        for (int popI = 0; popI < PlayerData.Instance.lobbyPopupDataList.Count; ++popI)
        {
          LobbyPopupData popupData = PlayerData.Instance.lobbyPopupDataList[popI];
          if (popupData.type == LobbyPopupType.charac)
          {
            object [] datas = popupData.dataObj as object[];
            int characId = (int)(datas[0]);
            int preExp = (int)(datas[1]);
            int curExp = (int)(datas[2]);
            int preLevel = CharacBookLobby.GetEvolveLevel(preExp);
            int curLevel = CharacBookLobby.GetEvolveLevel(curExp);
            if (curLevel == 1 && curLevel > preLevel && characId == type)
            {
              // niceCardIdxList collects highlighted card indices in order, and lastGoodIdx ends
              // as the highest highlighted index.
              ++newCharacCount;
              niceCardIdxList.Add(i);
              isNewCharac = true;
              break;
            }
          }
        }
        // Unlike the single reveal, this path has no fallback to type 408.
        if (isNewCharac == false)
        {
          _isThereCharacSoulstone = true;
          _characSoulstoneList.Add(new int[] {i, type});
          shopCard.goodAniObj.SetActive(false);
        }
        else
        {
          shopCard.goodAniObj.SetActive(true);
          lastGoodIdx = i;
        }

        grade = GameManager.Instance.GetCharacGrade(type);
        shopCard.cardBackJewelSprite.spriteName = "cardJewel0";
        shopCard.cardBackSprite.spriteName = "card_Back" + ((grade - 1) / 2);
        shopCard.objSprite.gameObject.SetActive(false);
        shopCard.lobbyCharacSprite.gameObject.SetActive(true);

        shopCard.nameLabel.text = GameManager.Instance.GetCharacName(type);
        shopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(type);
        GameManager.Instance.GetCharacAtlas(type, _preCharacId,
          (UIAtlas getAtlas) =>
        {
          shopCard.lobbyCharacSprite.atlas = getAtlas;
          shopCard.lobbyCharacSprite.CharacName = GameManager.Instance.s_CharacNames[type];
        });
        _preCharacId = type;
        shopCard.lobbyCharacSprite.transform.localPosition = Vector3.down * shopCard.lobbyCharacSprite.spriteSize.y * 0.5f * 1.5f;
        shopCard.bgSprite.spriteName = "bg_CharacCard" + GameManager.Instance.characterInform[type].classType.Value;
        for (int j = 0; j < grade; ++j)
        {
          shopCard.grades[j].gameObject.SetActive(true);
        }
        for (int j = grade; j < shopCard.grades.Length; ++j)
        {
          shopCard.grades[j].gameObject.SetActive(false);
        }
      }
      else if (type < 1500)
      {
        int weaponId = type - 1000;
        grade = Singleton<WeaponDataManager>.Instance.GetWeaponGrade(weaponId);
        if (grade >= 4)
        {
          ++goodWeaponCount;
          niceCardIdxList.Add(i);
          shopCard.goodAniObj.SetActive(true);
          lastGoodIdx = i;
        }
        else
        {
          shopCard.goodAniObj.SetActive(false);
        }

        shopCard.cardBackJewelSprite.spriteName = "cardJewel1";
        shopCard.cardBackSprite.spriteName = "card_Back" + grade / 2;
        shopCard.objSprite.gameObject.SetActive(true);
        shopCard.lobbyCharacSprite.gameObject.SetActive(false);

        shopCard.nameLabel.text = Singleton<WeaponDataManager>.Instance.GetWeaponName(weaponId);
        shopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(weaponId);

        // The weapon id and the card index are bound into the callback, so the atlas result is
        // written to the card at that index. It is invoked right away with i.
        System.Action<int> tempAction = (index) =>
        {
          GameManager.Instance.GetWeaponAtlas(weaponId, (atlas) =>
          {
            _genedShopCards[index].objSprite.atlas = atlas;
            _genedShopCards[index].objSprite.spriteName = weaponId.ToString();
            _genedShopCards[index].objSprite.MakePixelPerfect();
            _genedShopCards[index].objSprite.transform.localScale = Vector3.one * 1.25f;
          });
        };
        tempAction(i);

        shopCard.bgSprite.spriteName = "bg_WeaponCard";
        for (int j = 0; j < grade; ++j)
        {
          shopCard.grades[j].gameObject.SetActive(true);
        }
        for (int j = grade; j < shopCard.grades.Length; ++j)
        {
          shopCard.grades[j].gameObject.SetActive(false);
        }
      }
      else
      {
        int magicId = type - 10000;
        int itemId = type;
        grade = Singleton<MagicDataManager>.Instance.GetGrade(magicId);
        // Among grade 3 and up, grades below 10 count as good magic and 10 or more count as good
        // items. The branch below still uses grade above 10 for item display.
        if (grade >= 3)
        {
          if (grade < 10)
          {
            ++goodMagicCount;
          }
          else
          {
            ++goodItemCount;
          }
          niceCardIdxList.Add(i);
          shopCard.goodAniObj.SetActive(true);
          lastGoodIdx = i;
        }
        else
        {
          shopCard.goodAniObj.SetActive(false);
        }

        shopCard.cardBackJewelSprite.spriteName = "cardJewel2";
        if (grade >= 3)
        {
          shopCard.cardBackSprite.spriteName = "card_Back2";
        }
        else
        {
          shopCard.cardBackSprite.spriteName = "card_Back" + (grade - 1);
        }
        shopCard.objSprite.gameObject.SetActive(true);
        shopCard.lobbyCharacSprite.gameObject.SetActive(false);

        if (grade > 10)
        {
          shopCard.nameLabel.text = Singleton<InventoryDataManager>.Instance.GetItemName(itemId);
          shopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(itemId);

          int rewardCount = ConnectServer.Instance.GetIntRewardCount(rd);
          if (rewardCount > 1)
          {
            shopCard.nameLabel.text += "\nx" + rewardCount;
          }
          shopCard.objSprite.atlas = LobbyManager.Instance.inventoryAtlas;
          shopCard.objSprite.spriteName = itemId.ToString();
          for (int j = 0; j < shopCard.grades.Length; ++j)
          {
            shopCard.grades[j].gameObject.SetActive(false);
          }
        }
        else
        {
          shopCard.nameLabel.text = Singleton<MagicDataManager>.Instance.GetMagicName(magicId);
          shopCard.nameLabel.color = GameManager.Instance.GetCharacGradeOneColor(magicId + 1);
          shopCard.objSprite.atlas = LobbyManager.Instance.artifactAtlas;
          shopCard.objSprite.spriteName = magicId.ToString();
          for (int j = 0; j < grade; ++j)
          {
            shopCard.grades[j].gameObject.SetActive(true);
          }
          for (int j = grade; j < shopCard.grades.Length; ++j)
          {
            shopCard.grades[j].gameObject.SetActive(false);
          }
        }
        shopCard.objSprite.MakePixelPerfect();
        // Scale 1.5 here, compared with 2 in the single reveal.
        shopCard.objSprite.transform.localScale = Vector3.one * 1.5f;

        shopCard.bgSprite.spriteName = "bg_MagicCard";
      }

      switch (int.Parse (shopCard.cardBackSprite.spriteName [shopCard.cardBackSprite.spriteName.Length - 1].ToString()))
      {
        case 0: 
          shopCard.cardLightTweenColor.from = new Color32 (219, 124, 94, 255); 
          shopCard.cardLightTweenColor.to = new Color32 (219, 124, 94, 0);
          break;
        case 1: 
          shopCard.cardLightTweenColor.from = new Color32 (181, 181, 181, 255); 
          shopCard.cardLightTweenColor.to = new Color32 (181, 181, 181, 0);
          break;
        case 2: 
          shopCard.cardLightTweenColor.from = new Color32 (255, 218, 37, 255); 
          shopCard.cardLightTweenColor.to = new Color32 (255, 218, 37, 0);
          break;
      }
    }

    // One random NPC id from 0 to 7 chooses the portrait and the keys for the closing and
    // bad-result messages.
    int illerId = Random.Range(0, 8);
    string caseGenStr = Localization.Get("@ChestOpenMessage" + illerId);
    AssetBundleManager.LoadAsset("LobbyNPC_" + illerId + "_N", (Texture2D tex) =>
    {
      GameManager.Instance.StartCoroutine(WaitSettingIllerSpriteMaterial(tex));
    });

    // Builds the bubble text in category order: new characters, weapons, magic, then items. A
    // category uses its A string when a later category also has good cards, and its B string
    // otherwise. For example, 1 new character and 2 good weapons give NewCharacA, NewWeaponB and
    // the closing message, with a total of 3.
    int totalGoodCount = newCharacCount + goodWeaponCount + goodMagicCount + goodItemCount;
    StringBuilder sb = new StringBuilder();
    if (newCharacCount > 0)
    {
      if (totalGoodCount - newCharacCount > 0)
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewCharacA"), newCharacCount));
      }
      else
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewCharacB"), newCharacCount));
      }
    }
    if (goodWeaponCount > 0)
    {
      if (goodMagicCount > 0 || goodItemCount > 0)
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewWeaponA"), goodWeaponCount));
      }
      else
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewWeaponB"), goodWeaponCount));
      }
    }
    if (goodMagicCount > 0)
    {
      if (goodItemCount > 0)
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewMagicA"), goodMagicCount));
      }
      else
      {
        sb.Append(string.Format(Localization.Get("@ChestOpenNewMagicB"), goodMagicCount));
      }
    }
    if (goodItemCount > 0)
    {
      sb.Append(string.Format(Localization.Get("@ChestOpenNewItem"), goodItemCount));
    }
    if (totalGoodCount > 0)
    {
      sb.Append(caseGenStr);
    }
    // The total picks the wrapper: 0 gives only the bad message, 1 the not-good prefix and suffix,
    // 2–3 the good ones, and 4 or more the best ones.
    if (totalGoodCount == 0)
    {
      sb.Append(Localization.Get("@ChestBadMessage" + illerId));
    }
    else if (totalGoodCount <= 1)
    {
      sb.Insert(0, Localization.Get("@ChestNotGoodMessagePrefix"));
      sb.Append(Localization.Get("@ChestNotGoodMessageSuffix"));
    }
    else if (totalGoodCount <= 3)
    {
      sb.Insert(0, Localization.Get("@ChestGoodMessagePrefix"));
      sb.Append(Localization.Get("@ChestGoodMessageSuffix"));
    }
    else
    {
      sb.Insert(0, Localization.Get("@ChestBestMessagePrefix"));
      sb.Append(Localization.Get("@ChestBestMessageSuffix"));
    }

    ConnectServer.Instance.ShutdownConnecting();
    curBox.SetActive(true);
    this.gameObject.SetActive(true);

    // After 0.8 seconds, each card's rotation is reset and then it is shown after a further 0.25
    // seconds, so card i appears at 0.8 + 0.25 × (i + 1) seconds.
    yield return new WaitForSeconds(0.8f);
    for (int i = 0; i < 10; ++i)
    {
      Transform _rotateCardTf = _genedShopCards[i].transform.GetChild(0);
      _rotateCardTf.localEulerAngles = Vector3.zero;
      yield return new WaitForSeconds(0.25f);
      _genedShopCards[i].gameObject.SetActive(true); 
    }

    yield return new WaitForSeconds(1f);
    // After a further second, each highlighted card's light alpha is raised in index order, 0.25
    // seconds apart.
    for (int i = 0; i < niceCardIdxList.Count; ++i)
    {
      yield return new WaitForSeconds(0.25f);
      _genedShopCards[niceCardIdxList[i]].cardLightTweenColor.GetComponent<UISprite> ().color += new Color (0, 0, 0, 1);
    }
    niceCardIdxList.Clear();

    speachLabel.text = sb.ToString();
    speachBubbleSprite.localSize = speachLabel.localSize + Vector2.one * 100f;
    speachBubbleSprite.transform.localPosition = new Vector3(-115f, -2f, 0f);
    speachBubbleTailSprite.transform.localPosition = new Vector2(speachBubbleSprite.localSize.x * 0.5f - 150f, speachBubbleSprite.localSize.y - 10f);

    // Waits 0.25 seconds per index of the last highlighted card; for example, index 7 gives 1.75
    // seconds, and no highlight gives 0. The NPC then moves for 2 seconds before stopping and the
    // exit button appearing.
    yield return new WaitForSeconds(lastGoodIdx * 0.25f);
    illerMySprite.GetComponent<LPositionAnimation>().enabled = true;
    illerMySprite.gameObject.SetActive(true);

    yield return new WaitForSeconds (2f);
    illerMySprite.GetComponent<LPositionAnimation>().enabled = false;

    exitButton.SetActive(true);

    print ("!!!!!!!-------" + _characSoulstoneIconItem.Count);
  }
}

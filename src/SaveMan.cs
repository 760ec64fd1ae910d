/*
 * Holds the player's settings and the current saved game, keeps their UI labels in step, and reads
 * and writes both as JSON files under Application.persistentDataPath. Settings live in one
 * gameSettings.gd file, loaded in Awake and written on quit. Each save slot uses a savedGame file
 * numbered by currentSave. Menu buttons choose, start, load and clear slots, while the setters for
 * credits, score, volume and the toggles update their text and report Social achievements as
 * values change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SaveMan : MonoBehaviour
{
  [Serializable]
  public class GameSettings {
    public int controlScheme;
    public bool ads;
    public bool fastMenu;
    public float volume = 1;
    public float musicVolume = 1;
  }

  [Serializable]
  public class GameVars
  {
    //identification
    public int controlScheme;
    public int gameID;

    //ship
    public int credits;
    public int hullLv;
    public int energyLv;
    public int cargoLv;
    public int wepLv;

    //items
    public int itemRepair;
    public int itemRecharge;
    public int itemTele;

    //progress
    public int currentQuestNum;
    public int lastCore;

    public int score;
    public int mineralsCollected;
  }

  /// <summary>
  /// When true, AttemptPay always succeeds, and new games start with three of each item at quest
  /// index 3.
  /// </summary>
  public bool testing;

  public int currentSave;
  /// <summary>
  /// Set by the first BtnClearGame press on an existing file so that a second press deletes it; the
  /// choose and start buttons reset it.
  /// </summary>
  private bool confirmClear;

  public AudioClip failPay;
  public GameSettings gameSettings;
  public GameVars current;

  public Text creditText;
  public Text scoreText;
  public Text adsBtnText;
  public Text fastMenuBtnTxt;

  public List<GameObject> volumeDisplays;

  public float Volume
  {
    get
    {
      return gameSettings.volume;
    }
    set
    {
      // Also pushes the value to AudioListener and to each display's Slider child and Value text,
      // shown with two decimals, e.g. 0.8 as "0.80".
      gameSettings.volume = value;
      AudioListener.volume = value;
      foreach (var item in volumeDisplays)
      {
        item.transform.FindChild("Slider").GetComponent<Slider>().value = gameSettings.volume;
        item.transform.FindChild("Value").GetComponent<Text>().text = gameSettings.volume.ToString("0.00");
      }
    }
  }

  public int Score
  {
    get
    {
      return current.score;
    }
    set
    {
      current.score = value;
      scoreText.text = "Score : " + current.score.ToString();
    }
  }

  public int Credits
  {
    get
    {
      return current.credits;
    }
    set
    {
      // Any increase is also added to Score, e.g. going from 100 to 150 adds 50, while spending
      // leaves Score unchanged. Each set reports only the highest tier reached: 5000, 50000 or
      // 500000.
      int dif = value - current.credits;
      current.credits = value;
      creditText.text = value.ToString();
      if (dif > 0)
      {
        Score += dif;
      }
      if (current.credits >= 500000)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_CREDITS_3", 100, (bool success) => { });
      }
      else if (current.credits >= 50000)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_CREDITS_2", 100, (bool success) => { });
      }
      else if (current.credits >= 5000)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_CREDITS_1", 100, (bool success) => { });
      }
    }
  }

  public int MineralsCollected
  {
    get
    {
      return current.mineralsCollected;
    }
    set
    {
      current.mineralsCollected = value;
      // Each set reports only the highest tier reached: 25, 75 or 150 minerals.
      if (current.mineralsCollected >= 150)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_MINERALS_3", 100, (bool success) => { });
      }
      else if (current.mineralsCollected >= 75)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_MINERALS_2", 100, (bool success) => { });
      }
      else if (current.mineralsCollected >= 25)
      {
        Social.ReportProgress("ACHIEVEMENT_ID_MINERALS_1", 100, (bool success) => { });
      }
    }
  }

  /// <summary>
  /// Charges c only if the balance stays at or above zero. With 30 credits a charge of 50 fails, so
  /// a note and the failure sound follow and false is returned. Testing mode succeeds without
  /// charging.
  /// </summary>
  public bool AttemptPay(int c)
  {
    if (testing)
    {
      return true;
    }
    if (Credits - c >= 0)
    {
      Credits -= c;
      return true;
    }
    ObjectFactory.NewNote("Insufficient Credits");
    GetComponent<PlaySound>().NewSound(failPay);
    return false;
  }

  private Text testingText { get { return gameObject.transform.FindChild("IntroMenu/ScreenHolder/Play/BtnTesting/Text").GetComponent<Text>(); } }


  public bool Ads
  {
    get
    {
      return gameSettings.ads;
    }
    set
    {
      gameSettings.ads = value;
      if (value)
      {
        adsBtnText.text = "Ads: On";
      }
      else
      {
        adsBtnText.text = "Ads: Off";
      }
    }
  }

  public bool FastMenu
  {
    get
    {
      return gameSettings.fastMenu;
    }
    set
    {
      gameSettings.fastMenu = value;
      fastMenuBtnTxt.text = value ? "Fast UI: On" : "Fast UI: Off";
    }
  }

  /// <summary>
  /// Always starts on slot 1, replacing any Inspector value, before settings are loaded.
  /// </summary>
  private void Awake(){
    testingText.text = "Testing: " + testing;
    currentSave = 1;
    LoadGameSettings();
  }

  public void LoadGameSettings()
  {
    // A stored file replaces the whole gameSettings object; without one, defaults are set and
    // saved so the file exists from then on.
    if (File.Exists(Application.persistentDataPath + "/gameSettings.gd"))
    {
      gameSettings = JsonUtility.FromJson<GameSettings>(File.ReadAllText(Application.persistentDataPath + "/gameSettings.gd"));
      GetComponent<LvMan>().ControlScheme = gameSettings.controlScheme;
    }
    else
    {
      gameSettings.ads = true;
      gameSettings.fastMenu = false;
      GetComponent<LvMan>().ControlScheme = 1;
      gameSettings.volume = 0.8f;
      gameSettings.musicVolume = 0.8f;
      SaveSettings();
    }
    // These self-assignments run each setter so the loaded values reach the button labels, the
    // audio listener and the sliders.
    Ads = Ads;
    Volume = Volume;
    FastMenu = FastMenu;
    GetComponentInChildren<MusicPlayer>().Volume = gameSettings.musicVolume;
  }

  public void BtnDefaultSettings(){
    if (File.Exists(Application.persistentDataPath + "/gameSettings.gd"))
    {
      // Deleting the file makes LoadGameSettings take its default branch, which writes the file
      // again.
      File.Delete(Application.persistentDataPath + "/gameSettings.gd");
      LoadGameSettings();
      ObjectFactory.NewNote("Default settings restored");
    }
    else
    {
      ObjectFactory.NewNote("Already Default settings");
    }
  }

  public void BtnSwitchFastUI()
  {
    FastMenu = !FastMenu;
  }

  /// <summary>
  /// Settings are written only here and when defaults are created; toggles changed in the menu stay
  /// in memory until then.
  /// </summary>
  private void OnApplicationQuit()
  {
    SaveSettings();
  }

  public void BtnSwitchAds(){
    Ads = !Ads;
  }

  public void SwitchTesting()
  {
    testing = !testing;
    testingText.text = "Testing: " + testing;
  }

  public void BtnChooseGame(int SaveFile){
    confirmClear = false;
    currentSave = SaveFile;
    ObjectFactory.NewNote("Now using file " + currentSave);
  }

  public void BtnStartGame(){
    confirmClear = false;
    // An existing slot file is loaded; otherwise a new game is built from defaults in memory
    // before the level starts.
    if (File.Exists(Application.persistentDataPath + "/savedGame" + currentSave + ".gd"))
    {
      Load();
      GetComponent<LvMan>().StartGame();
    }
    else
    {
      LoadDefaults();
      GetComponent<LvMan>().StartGame();
      ObjectFactory.NewNote("New game started on File " + currentSave);
    }
  }

  public void ClearGame(){
    File.Delete(Application.persistentDataPath + "/savedGame" + currentSave + ".gd");
    ObjectFactory.NewNote("File " + currentSave + " cleared");
  }

  public void BtnClearGame(){
    // Two-step clear: the first press on an existing file only arms confirmClear and returns, and
    // the second press deletes it. Both the delete and the empty-slot case end with the flag
    // reset.
    if (File.Exists(Application.persistentDataPath + "/savedGame" + currentSave + ".gd"))
    {
      if (confirmClear)
      {
        ClearGame();
      }
      else{
        confirmClear = true;
        ObjectFactory.NewNote("Click again to confirm clear of File " + currentSave);
        return;
      }
    }
    else
    {
      ObjectFactory.NewNote("File " + currentSave + " already empty");
    }
    confirmClear = false;
  }

  public void SaveSettings()
  {
    File.WriteAllText(Application.persistentDataPath + "/gameSettings.gd", JsonUtility.ToJson(gameSettings));
  }

  /// <summary>
  /// Writes the current game to the selected slot, then posts highscores; QuestMan calls it each
  /// time the quest index changes.
  /// </summary>
  public void Save()
  {
    File.WriteAllText(Application.persistentDataPath + "/savedGame" + currentSave + ".gd", JsonUtility.ToJson(current));
    GetComponent<LvMan>().PostHighscores();
    ObjectFactory.NewNote("Game Saved");
  }


  private void Load()
  {
    if (File.Exists(Application.persistentDataPath + "/savedGame" + currentSave + ".gd"))
    {
      // Replaces the whole GameVars object, so the reassignments below refresh the credit and
      // score labels; the credit difference is zero, so Score is not raised.
      current = JsonUtility.FromJson<GameVars>(File.ReadAllText(Application.persistentDataPath + "/savedGame" + currentSave + ".gd"));
      Credits = Credits;
      Score = Score;
      // This setter activates the saved quest step and saves the slot again.
      GetComponentInChildren<QuestMan>().CurrentQuestNum = current.currentQuestNum;
    }
  }

  public void BtnLoad()
  {
    if (File.Exists(Application.persistentDataPath + "/savedGame" + currentSave + ".gd"))
    {
      Load();
      // After loading, the level continues through PlayerDeath.
      GetComponent<LvMan>().PlayerDeath();
    }
    else
    {
      ObjectFactory.NewNote("No save found on File " + currentSave);
    }
  }

  /// <summary>
  /// Only changes current in memory; nothing is written until a later Save.
  /// </summary>
  private void LoadDefaults()
  {
    current.hullLv = 0;
    current.energyLv = 0;
    current.cargoLv = 0;
    current.wepLv = 0;
    current.itemRepair = testing ? 3 : 1;
    current.itemRecharge = testing ? 3 : 0;
    current.itemTele = testing ? 3 : 1;
    // Credits is set before Score because raising credits to 100 from a lower value adds the
    // difference to Score, and the Score = 0 below discards it.
    Credits = 100;
    current.lastCore = 0;
    current.currentQuestNum = testing ? 3 : 0;
    Score = 0;
    current.mineralsCollected = 0;
  }
}

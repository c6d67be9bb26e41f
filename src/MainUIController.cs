/*
 * The main menu screen. Start makes sure one sound object and one music object exist, and on first
 * launch it picks the language from the system. It then applies the texts, which also builds the
 * world panels, and fills in the level, experience, currency and head picture. currentSceneIndex
 * is a 1-based page number that indexes both `scenes` and `clips`: the prev/next buttons move it
 * and sceneChange shows the matching world, music and background. Most panel openers switch on
 * cloudPanel as a backdrop and then Show the panel through its UIPanelBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainUIController : MonoBehaviourBase
{
    /// <summary>
    /// One background clip per world, indexed by currentSceneIndex - 1, so there must be at least
    /// as many clips as worlds; clips[0] plays at start.
    /// </summary>
    public List<AudioClip> clips;

    public AudioClip makerClip;
    
    //声音
    public GameObject soundSprite;
    
    //音乐
    public GameObject musicSprite;
    
    //头像
    public Image headImage;
    
    /// <summary>
    /// Not set in the inspector; Start fills it with every sprite under Graphics/ui-head, and
    /// setHead searches it by name.
    /// </summary>
    [NonSerialized]
    public Sprite[] heads;


    /// <summary>
    /// Shown by setHead when the user has no image name.
    /// </summary>
    private Sprite headDefault;
    
    //等级
    public Text labLevel;
    
    //等级值
    public Text labLevelValue;
    
    //等级详情
    public Text labDetailValue;
    
    //等级进度
    public GameObject filledImage;
    
    //矿石
    public Text labGemValue;
    
    //金币
    public Text labGoldValue;
    //设置
    public Text labSet;
    
    //制作团队
    public Text labTeam;
    
    //现在场景索引
    public int currentSceneIndex = 1;
    
    //全部场景
    public GameObject sceneContent;
    
    //场景
    public GameObject scenePanelPerfab;
    
    //所有场景
    public List<GameObject> scenes = new List<GameObject>();
    
    //前一个按钮
    public GameObject preButton;
    
    //后一个按钮
    public GameObject nextButton;
    
    //开始面板
    public GameObject startPanel;
    
    //云面板
    public GameObject cloudPanel;
    
    //取名面板
    public GameObject setNamePanel;
    
    //排行面板
    public GameObject rankPanel;
    
    public GameObject explainPanel;
    
    public GameObject gemPanel;

    public GameObject recipePanel;
    
    public GameObject setPanel;

    public GameObject makerPanel;

    public GameObject scorePanel;
    
    public GameObject userPanel;

    public GameObject gemBuyPanel;
    
    public GameObject goldBuyPanel;
    
    //说明按钮
    public GameObject explanationButton;
    
    //矿石按钮
    public GameObject gemButton;
    
    //配方按钮
    public GameObject recipeButton;
    
    //排行按钮
    public GameObject rankButton;
    
    public GameObject scoreButton;
    
    
    //开始界面开启时调用
    void Start()
    {
        
        // A new object is made only when none with the tag exists, so coming back to this scene
        // does not stack extra sound or music objects.
        GameObject sound = GameObject.FindGameObjectWithTag("Sound");
        if (null == sound)
        {
           Instantiate(soundSprite);
        }

        GameObject music = GameObject.FindGameObjectWithTag("Music");
        if (null == music)
        {
            Instantiate(musicSprite);
        }
        
        GameData.initUserData();
        UserData user = GlobalManager.getUserData();
        // IsStart 0 marks a first launch: the system language is stored once and the flag is saved
        // as 1, so later launches keep whatever language is saved.
        if (user.IsStart == 0)
        {
            var language = getSystemLanguage();
            user.Language = (int)language;
            user.IsStart = 1;
            GlobalManager.saveUserData(user);
        }
        
        // ChangeTextByLanguage below saves this language again and builds the world panels with
        // the current page, which is 1 here.
        GlobalManager.language = (Language) user.Language;

        ChangeTextByLanguage(GlobalManager.language);
        
        int currentLevel = user.Level;

        List<CastleData> castleDataList = GameData.getAllData<CastleData>();
        
        // First throws InvalidOperationException if no CastleData row has the user's level.
        var castle = castleDataList.First(a => a.Level == currentLevel);
        int totalExperience = castle.Experience;
        int experience = user.Experience;
        labDetailValue.text = experience.ToString() + "/" + totalExperience;
        
        labLevelValue.text = currentLevel.ToString();

        // The cast avoids integer division: 30 experience of 120 gives a fill of 0.25.
        filledImage.GetComponent<Image>().fillAmount = (float)experience / totalExperience;
        
        labGoldValue.text =  user.Gold.ToString();
        
        labGemValue.text =  user.CurrencyGem.ToString();

        heads = Resources.LoadAll<Sprite>("Graphics/ui-head");
        
        headDefault = Resources.Load<Sprite>("Graphics/ui-head-default");
        
        setHead(user.ImageName, headImage);
        
        playBackGroundMusic(clips[0]);
        
        // Keeps the device screen awake while the menu is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The score button appears only on iPhone, once Damage is over 300000 and IsScore is still
        // false.
        if (Application.platform == RuntimePlatform.IPhonePlayer && user.Damage > 300000 && !user.IsScore)
        {
            scoreButton.SetActive(true);
        }
            

    }

    /// <summary>
    /// Enum.Parse matches the system language name against Language; for example
    /// SystemLanguage.English becomes "English". A name with no matching member throws, the catch
    /// drops the error, and English is returned.
    /// </summary>
    private Language getSystemLanguage()
    {
        var language = Language.English;
        try
        {
            language = (Language)Enum.Parse(typeof(Language), Application.systemLanguage.ToString());
        }
        catch (Exception)
        {
            // ignored
        }

        return language;
    }
    
    /// <summary>
    /// An empty or null name shows headDefault. Otherwise the first sprite in heads with that exact
    /// name is used, and if none matches the picture is left as it was. The parameter hides the
    /// headImage field, so any Image can be passed in.
    /// </summary>
    public void setHead(String imageName, Image headImage)
    {
        if (String.IsNullOrEmpty(imageName))
        {
            headImage.gameObject.GetComponent<Image>().sprite = headDefault;
        }
        else
        {
            var sprite = heads.FirstOrDefault(a => a.name == imageName);
            if (null != sprite)
            {
                headImage.gameObject.GetComponent<Image>().sprite = sprite;
            }
        }
    }

    void Update()
    {
        // The Android back key closes every listed panel and opens settings behind the cloud
        // backdrop; if the maker panel was open, the current world's music is restored, undoing
        // showMakerPanel's switch.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            cloudPanel.SetActive(true);
            rankPanel.SetActive(false);
            gemPanel.SetActive(false);
            recipePanel.SetActive(false);
            explainPanel.SetActive(false);
            gemBuyPanel.SetActive(false);
            goldBuyPanel.SetActive(false);
            if (makerPanel.activeInHierarchy)
            {
                makerPanel.SetActive(false);
                playBackGroundMusic(clips[currentSceneIndex - 1]);
            }
            userPanel.SetActive(false);
            setPanel.GetComponent<UIPanelBase>().Show(true);
        }
    }

    //按钮事件
    public void preButtonClick()
    {
        // There is no bounds check here: this relies on preButton being hidden at index 1, which
        // both buttons keep in step. Going back from page 3 gives 2, and both buttons show.
        scenes[currentSceneIndex - 1].SetActive(false);
        currentSceneIndex--;
        nextButton.SetActive(true);
        if (currentSceneIndex == 1)
        {
            preButton.SetActive(false);
        }
        else
        {
            preButton.SetActive(true);
            nextButton.SetActive(true);
        }
        sceneChange();
        playButtonClickSoundEffect();
    }
    
    public void nextButtonClick()
    {
        // Mirror of preButtonClick: nextButton is hidden once the index reaches scenes.Count, so
        // it never goes past the last world.
        scenes[currentSceneIndex - 1].SetActive(false);
        currentSceneIndex++;
        preButton.SetActive(true);
        if (currentSceneIndex == scenes.Count)
        {
            nextButton.SetActive(false);
        }
        else
        {
            nextButton.SetActive(true);
            preButton.SetActive(true);
        }

        sceneChange();
        playButtonClickSoundEffect();
    }

    //场景变化
    public void sceneChange()
    {
        // The index must already be updated: this picks the music, visible panel and background
        // colour for the new page.
        playBackGroundMusic(clips[currentSceneIndex - 1]);
        scenes[currentSceneIndex - 1].SetActive(true);
        ScenePanel panel = scenes[currentSceneIndex - 1].GetComponent<ScenePanel>();
        // The colour channels are divided by 256, so 255 maps to about 0.996, not 1; the array
        // needs at least three entries.
        int[] backgroundColor = GameData.getSingleData<SceneData>(panel.sceneID).BackgroundColor;
        gameObject.GetComponent<Image>().color = new Color(backgroundColor[0] / 256.0f, backgroundColor[1] / 256.0f, backgroundColor[2] / 256.0f);
        
        // If the world's sub panel was left open, it is folded back to its start button so each
        // visit starts the same way.
        if (panel.subPanel.activeInHierarchy)
        {
            panel.btnStart.SetActive(true);
            panel.subPanel.SetActive(false);
        }
    }

    public void goToGemFrom()
    {
        cloudPanel.SetActive(true);
        gemPanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void goToRecipeFrom()
    {
        cloudPanel.SetActive(true);
        recipePanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void showRankPanel()
    {
        cloudPanel.SetActive(true);
        RankPanel panel = rankPanel.GetComponent<RankPanel>();
        // The panel is shown first and then asked for the damage ranking.
        rankPanel.GetComponent<UIPanelBase>().Show(true);
        panel.showDamageRank();
    }

    public void showSetNamePanel()
    {
        UserData user = GlobalManager.getUserData();
        // A user without a DeviceID is sent to the naming panel first; once one is stored, the
        // ranking opens directly.
        if (String.IsNullOrEmpty(user.DeviceID))
        {
            cloudPanel.SetActive(true);
            setNamePanel.GetComponent<UIPanelBase>().Show(true);
        }
        else
        {
            showRankPanel();
        }
    }

    public void showExplainPanel()
    {
        cloudPanel.SetActive(true);
        explainPanel.GetComponent<UIPanelBase>().Show(true);
    }
    
    public void showSetPanel()
    {
        cloudPanel.SetActive(true);
        setPanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void showMakerPanel()
    {
        // Switches the music to makerClip with no cloud backdrop; the Android back key in Update
        // switches the world music back.
        makerPanel.GetComponent<MakerPanel>().show();
        playButtonClickSoundEffect();
        playBackGroundMusic(makerClip);
    }

    public void btnScoreClick()
    {
        cloudPanel.SetActive(true);
        scorePanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void showUserPanel()
    {
        cloudPanel.SetActive(true);
        userPanel.GetComponent<UIPanelBase>().Show(true);
        UserPanel panel = userPanel.GetComponent<UserPanel>();
        // initData runs after Show, so the user panel fills its data while visible.
        panel.initData();
    }

    public void showGemBuyPanel()
    {
        cloudPanel.SetActive(true);
        gemBuyPanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void showGoldBuyPanel()
    {
        cloudPanel.SetActive(true);
        goldBuyPanel.GetComponent<UIPanelBase>().Show(true);
    }

    public void playButtonClickSoundEffect()
    {
        playSoundEffect("sound-ui-opera");
    }

    /// <summary>
    /// Saves the language, drops cached text and every cached table, then rebuilds the world panels so
    /// titles load in the new language.
    /// </summary>
    public void ChangeTextByLanguage(Language language)
    {
        UserData user = GlobalManager.getUserData();
        user.Language = (int)language;
        // The language is saved before any table is read again, so the reloads below come up in
        // the new language.
        GameData.saveData(user);
        
        GlobalManager.language = (Language) user.Language;
        // Clearing the cached text and dataCache before initScenePanel makes getText and
        // getAllData load again instead of returning strings in the old language.
        GameData.dicTextData = null;
        
        // The child objects and the scenes list are cleared together so that scenes[i] still
        // matches the i-th panel after the rebuild.
        GameObjectEx.RemoveAllChildren(sceneContent);
        scenes.Clear();
        GameData.dataCache.Clear();
        
        initScenePanel();
        
        // Each button's label lives in a child named "Text", and each is filled from the text
        // table by a fixed key.
        explanationButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("05");

        gemButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("03");

        recipeButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("04");

        rankButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("17");

        scoreButton.transform.Find("Text").GetComponent<Text>().text = GameData.getText("75");
        
        labSet.text = GameData.getText("20");

        labTeam.text = GameData.getText("62");

        labLevel.text = GameData.getText("18") + ":";

    }

    //初始化场景面板
    public void initScenePanel()
    {
        //初始化场景界面
        List<SceneData> datas = GameData.getAllData<SceneData>();
    
        // One panel is made per SceneData row, in table order, so scenes[i] and datas[i] describe
        // the same world; this is what lets currentSceneIndex index both.
        foreach (SceneData data in datas)
        {
            GameObject scene = Instantiate(scenePanelPerfab, sceneContent.transform.position,
                Quaternion.identity);
            ScenePanel panel = scene.GetComponent<ScenePanel>();
            
            // Each world's pictures are loaded from a folder named by its Sort value; the same
            // cloud sprite fills both the big and the small cloud.
            Sprite floor = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+data.Sort+"/floor");

            Sprite tree = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+data.Sort+"/tree");

            Sprite stone = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+data.Sort+"/stone");

            Sprite cloud = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+data.Sort+"/cloud");

            panel.floor.GetComponent<Image>().sprite = floor;
            
            panel.tree.GetComponent<Image>().sprite = tree;
            
            panel.stone.GetComponent<Image>().sprite = stone;
            
            panel.cloudBig.GetComponent<Image>().sprite = cloud;
            
            panel.cloudSmall.GetComponent<Image>().sprite = cloud;

            panel.txtTitle.text = data.Title;

            panel.txtDescription.text = "<" + data.Description + ">";

            panel.sceneID = data.ID;

            // After reparenting, the scale is set back to 1 so the panel is not shrunk or
            // stretched by the content's scale.
            scene.transform.SetParent(sceneContent.transform);
            scene.transform.localScale = Vector2.one;
            
            // Every panel starts hidden; only the current page is shown after the loop.
            scene.SetActive(false);
        
            scenes.Add(scene);
        }

        // Only the current world is visible (the first at the start), so a rebuild keeps the page.
        if (scenes.Count > 0)
        {
            // currentSceneIndex keeps its value across a rebuild, so a language change stays on
            // the same world.
            scenes[currentSceneIndex - 1].SetActive(true);
        }

        // The current world's row is read with no emptiness check, so this needs that SceneData row.
        int[] backgroundColor = GameData.getSingleData<SceneData>(datas[currentSceneIndex - 1].ID).BackgroundColor;
        // Same colour rule as sceneChange: each channel is divided by 256, read from the current
        // world's SceneData row.
        gameObject.GetComponent<Image>().color = new Color(backgroundColor[0] / 256.0f, backgroundColor[1] / 256.0f, backgroundColor[2] / 256.0f);
        
    }


}

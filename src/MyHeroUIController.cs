/*
 * Drives the hero screen. It builds a toggle for each hero, moving the saved in-battle hero to the
 * front, and when a toggle turns on it shows that hero's text, the buy or battle button and a
 * toggle for each skill. Turning a skill on fills the description for levels 1 to 8. Setting the
 * first toggle on during a build fires its listener at once, so a hero and a skill are shown
 * without a click. putInBattle relies on currentHeroId from selectHero.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text;
using UnityEngine.SceneManagement;

public class MyHeroUIController : MonoBehaviour
{
    #region panels
    public GameObject allHeroAvatarPanel;
    public GameObject allSkillPanel;
    public Text heroTitleText;
    public Text heroDescText;
    public Text skillDescText;
    public Text skillNameText;
    public GameObject infoPanel;
    public GameObject skillPanel;
    public GameObject infoToggleButton;
    public GameObject skillToggleButton;
    #endregion

    #region prefabs
    public GameObject heroAvatarPrefab;
    public GameObject skillItemPrefab;
    #endregion
    public Button battleButton;
    public Button buyButton;

    /// <summary>
    /// ID of the hero last shown by selectHero; putInBattle uses it.
    /// </summary>
    private int currentHeroId;
    /// <summary>
    /// The owned hero flagged IsBattle when the list was last built, or null.
    /// </summary>
    private UserHeroData myHeroInBattle;

    private void Start()
    {
        bindEvents();
        initHeroAvatars();
    }

    void bindEvents()
    {
        // info panel
        infoToggleButton.GetComponent<Toggle>().onValueChanged.AddListener(e =>
        {
            // The SelectedImage child follows the toggle state, and the info and skill panels are
            // always shown opposite each other.
            var selectedImage = infoToggleButton.transform.FindChild("SelectedImage");
            selectedImage.gameObject.SetActive(e);

            skillPanel.SetActive(!e);
            infoPanel.SetActive(e);
        });

        // skill panel
        skillToggleButton.GetComponent<Toggle>().onValueChanged.AddListener(e =>
        {
            var selectedImage = skillToggleButton.transform.FindChild("SelectedImage");
            selectedImage.gameObject.SetActive(e);

            skillPanel.SetActive(e);
            infoPanel.SetActive(!e);
        });
    }

    // init heros avatars
    void initHeroAvatars()
    {
        // heros by sort
        var heros = GameData.getAllData<HeroData>();

        var userHeros = GlobalManager.getUserData().Heros;
        // The first owned hero with IsBattle set counts as the one in battle.
        myHeroInBattle = userHeros.FirstOrDefault(h => h.IsBattle);
        if(myHeroInBattle != null)
        {
            // the hero in battle is on the first position
            var defaultHero = heros.First(h => h.ID == myHeroInBattle.ID);
            // getAllData returns the cached list itself, so later callers of getAllData<HeroData>
            // also see this reordering.
            heros.Remove(defaultHero);
            heros.Insert(0, defaultHero);
        }

        // init panel
        allHeroAvatarPanel.gameObject.RemoveAllChildren();

        // create item
        var index = 0;
        foreach (var hero in heros)
        {
            #region item
            var cell = Instantiate(heroAvatarPrefab, Vector3.zero, Quaternion.identity);
            var heroAvatar = cell.GetComponent<HeroAvatar>();
            heroAvatar.Avatar = Resources.Load<Sprite>("Graphics/UIAtlas/UIAtlas_24");
            heroAvatar.Id = hero.ID;

            // A copy captured by the listener, so each toggle selects its own hero.
            var heroCopy = hero;
            var toggle = cell.GetComponent<Toggle>();
            toggle.group = allHeroAvatarPanel.GetComponent<ToggleGroup>();
            // Within the ToggleGroup, turning one avatar on turns the previous one off, which runs
            // the else branch and restores its scale.
            toggle.onValueChanged.AddListener(e =>
            {
                if (e == true)
                {
                    selectHero(heroCopy);
                    heroAvatar.selectedImage.SetActive(true);
                    cell.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
                }
                else
                {
                    heroAvatar.selectedImage.SetActive(false);
                    cell.transform.localScale = Vector3.one;
                }
            });

            // Changing isOn fires the listener above, so the first hero (the battle hero, if there
            // is one) is shown without a click.
            if(index == 0)
            {
                cell.GetComponent<Toggle>().isOn = true;
            }
            if(myHeroInBattle != null && hero.ID == myHeroInBattle.ID)
            {
                heroAvatar.inBattleImage.SetActive(true);
            }

            // Heroes the user does not own stay in the list but show the lock image.
            var heroInMy = userHeros.Any(h => h.ID == hero.ID);
            if (!heroInMy)
            {
                heroAvatar.lockImage.SetActive(true);
            }

            cell.transform.SetParent(allHeroAvatarPanel.transform, false);

            #endregion

            index++;
        }
    }
    
    // display info by select hero
    void selectHero(HeroData hero)
    {
        heroTitleText.text = hero.Title;
        heroDescText.text = hero.Description;

        var userHeros = GlobalManager.getUserData().Heros;
        currentHeroId = hero.ID;

        // The battle hero shows neither button. Other owned heroes show the battle button, and
        // unowned heroes show the buy button.
        if (myHeroInBattle != null && hero.ID == myHeroInBattle.ID)
        {
            // this hero in battle
            buyButton.gameObject.SetActive(false);
            battleButton.gameObject.SetActive(false);
        }
        else
        {
            // not in battle
            var heroInMy = userHeros.Any(h => h.ID == hero.ID);
            buyButton.gameObject.SetActive(!heroInMy);
            battleButton.gameObject.SetActive(heroInMy);
        }

        //select skill
        var skillIds = hero.Abilitys.AsEnumerable();
        var abilitys = GameData.getAllData<AbilityData>().Where(ability => skillIds.Any(s => s == ability.ID));

        // init panel
        allSkillPanel.gameObject.RemoveAllChildren();

        // create item
        var index = 0;
        foreach (var item in hero.Abilitys)
        {
            // Each Abilitys entry is looked up at level 1. A null result skips the entry without
            // advancing index, so the next skill that is shown becomes the selected one.
            var ability = HeroAbility.getSingle(item, 1);
            if (ability == null) continue;

            #region item
            var cell = Instantiate(skillItemPrefab, Vector3.zero, Quaternion.identity);
            var skillItem = cell.GetComponent<MyHeroSkillItem>();
            skillItem.SkillIcon.sprite = Resources.Load<Sprite>("Graphics/Skills/" + ability.AbilityCategory.PicName);
            var skillCopy = item;
            var toggle = cell.GetComponent<Toggle>();
            toggle.group = allSkillPanel.GetComponent<ToggleGroup>();
            toggle.onValueChanged.AddListener(e =>
            {
                if (e == true)
                {
                    selectSkill(skillCopy);
                    skillNameText.text = ability.AbilityCategory.Title;
                    skillItem.SelectedImage.SetActive(true);
                }
                else
                {
                    skillItem.SelectedImage.SetActive(false);
                }
            });

            if (index == 0)
            {
                cell.GetComponent<Toggle>().isOn = true;
            }

            cell.transform.SetParent(allSkillPanel.transform, false);

            #endregion

            index++;
        }
    }

    void selectSkill(int abilityCategory)
    {
        var builder = new StringBuilder();
        // Covers levels 1 through 8, adding a bold yellow "Lv n" header line and that level's
        // description for each.
        for (int i = 1; i < 9; i++)
        {
            var ability = HeroAbility.getSingle(abilityCategory, i);
            builder.AppendFormat("<color=yellow><b>Lv {0} </b></color>\r\n", i);
            builder.Append(ability.Description);
            builder.Append("\r\n");
        }
        skillDescText.text = builder.ToString();
    }

    // back home
    public  void ReturnHome()
    {
        // Stores SelectLevel as the target, then loads Main directly instead of going through the
        // Loading scene.
        GlobalManager.loadingSceneName = "SelectLevel";
        SceneManager.LoadScene("Main");
    }

    public void putInBattle()
    {
        var userData = GlobalManager.getUserData();
        var oldHero = userData.Heros.FirstOrDefault(h => h.IsBattle);
        if(oldHero != null)
        {
            oldHero.IsBattle = false;
        }
        // First throws unless the user owns currentHeroId; selectHero shows the battle button only
        // for owned heroes.
        var newHero = userData.Heros.First(h => h.ID == currentHeroId);
        newHero.IsBattle = true;
        // Saves through GameData. userData is the cached object from getUserData, so the cache
        // already holds the change.
        GameData.saveData<UserData>(userData);

        // Rebuilding moves the new battle hero to the front, selects it and hides both of its
        // buttons.
        initHeroAvatars();
    }
}

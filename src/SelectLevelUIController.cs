/*
 * Fills the LevelsPanel object with one button per level, in Sort order, and marks each one from
 * the saved PassLevel. Clicking a playable level stores its ID in GlobalManager and loads the
 * Loading scene with Level as the target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class SelectLevelUIController : MonoBehaviour
{
    public GameObject levelObj;

    private Transform levelsPanel;

    private void Start()
    {
        levelsPanel = GameObject.Find("LevelsPanel").transform;
        var levels = GameData.getAllData<LevelData>();

        UserData userData = GlobalManager.getUserData();

        int passLevel = userData.PassLevel;

        var orderLevels = levels.OrderBy(l => l.Sort);

        foreach(LevelData level in orderLevels)
        {
            if (level == null) continue;

            GameObject go = Instantiate(levelObj, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(levelsPanel,false);

            go.transform.FindChild("labTitle").GetComponent<Text>().text = level.Title;
            
            // 添加事件设置
            
            LevelData currentLevel = level;
            
            LevelItem item = go.GetComponent<LevelItem>();
            
            // Example with PassLevel 3: Sorts 1 to 3 show as passed, Sort 4 shows neither mark,
            // and Sort 5 and up show as locked.
            if (currentLevel.Sort <= passLevel)
            {
                // 已通关
                item.imagePass.SetActive(true);
            }
            else if (currentLevel.Sort > passLevel + 1)
            {
                item.imageLock.SetActive(true);
            }
            
            // Only passed levels and the next one get a click listener; locked levels get none.
            if (currentLevel.Sort <= passLevel + 1)
            {
                // can play
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    SelectLevel(currentLevel.ID);
                });
            }
        }
    }

    void SelectLevel(int levelid)
    {
        GlobalManager.selectLevel = levelid;

        GlobalManager.loadingSceneName = "Level";
        SceneManager.LoadScene("Loading");
    }

    void Update()
    {

    }
}

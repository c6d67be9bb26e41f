using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BriroTix
{
    /// <summary>
    /// Shows load progress for the scene named by GlobalManager.loadingSceneName and tints the
    /// screen to the selected level's world while it loads.
    /// </summary>
    public class LoadingController : MonoBehaviour
    {
        private AsyncOperation async;           // 异步对象
        /// <summary>
        /// Displayed percent, 0 to 100; it climbs by at most one per frame toward the real
        /// progress.
        /// </summary>
        private uint _nowProgress;             // 总进度
        public Image progressBar;               // 进度条   

        public Text txtProcess;                  // 百分比
        
        public GameObject image;
        
        private void Start()
        {
            _nowProgress = 0;

            // 开启异步
            StartCoroutine(loadScene());

            int levelNumber = GlobalManager.selectLevel;
            
            LevelData levelData = GameData.getSingleData<LevelData>(levelNumber);

            SceneData sceneData = GameData.getSingleData<SceneData>(levelData.SceneID);
            
            int[] backgroundColor = sceneData.BackgroundColor;
            
            Sprite sprite = Resources.Load<Sprite>("Graphics/World/Map/Scene/"+sceneData.Sort+"/stone");
            
            image.GetComponent<Image>().sprite = sprite;
            
            // Each channel is divided by 256, so a stored 255 gives about 0.996 rather than full
            // 1.0.
            Camera.main.backgroundColor = new Color(backgroundColor[0] / 256.0f, backgroundColor[1] / 256.0f, backgroundColor[2] / 256.0f);
        }

        IEnumerator loadScene()
        {
            // 异步加载loading场景
            async = SceneManager.LoadSceneAsync(GlobalManager.loadingSceneName);
            // 禁止loadingScene加载完成以后自动跳转到我们指定的场景
            async.allowSceneActivation = false;
            // async.progress 在0-1之间变化
            yield return async;
        }
        
        /// <summary>
        /// With activation held back, Unity's progress stops at 0.9, so anything at or above 0.9
        /// counts as 100; a raw 0.45 shows as 45.
        /// </summary>
        private void Update()
        {
            // Nothing to show until the coroutine has started the load.
            if (null == async)
            {
                return;
            }
			
			// 计算进度条
			var progress = async.progress < 0.9f ? (uint)(async.progress * 100) : 100;
			// 检查这一帧的累计百分比
			if (_nowProgress < progress)
			{
				// 如果实际加载进度还没有走完，每次加1%
				// 看起来比较平滑
				_nowProgress++;
			}
			// 显示进度信息
			txtProcess.text = _nowProgress.ToString() + "%";
			// 当这一帧的进度条等于100的时候
			// 跳转到指定的场景
			if (_nowProgress == 100)
			{
				// 设置为true，让异步加载跳转到指定的场景
				async.allowSceneActivation = true;
			}
        }


    }
}

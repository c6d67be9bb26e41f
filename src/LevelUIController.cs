/*
 * Runs the level's on-screen interface. Start fills labels from game data, builds one battle-skill
 * button for each ability of the hero marked for battle, and picks which success-panel button to
 * show depending on whether this is the last level. Each frame, Update counts down a two-step
 * ready timer, moves the LevelWorldController out of its start state once, and refreshes the stats
 * of the monster that controller reports as selected. The public methods are button and event
 * handlers that open panels over the cloud overlay, reload or restart the level, and switch
 * Time.timeScale between paused and the controller's speed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class LevelUIController : MonoBehaviourBase
{
	public Text txtWave;
	public Text txtLevelNumber;
	
	public Text txtQuality;
	
	public Text labLife;
	public Text labLifeValue;
	public Text txtQualityValue;
	public Text txtMazeLengthValue;
	public GameObject lifeBar;

	public GameObject btnPause;
	public GameObject btnSpeed;
	public GameObject btnRecipe;
	public Text tips;
	
	
	public GameObject gemCardPrefab;
	public GameObject battleSkillPerfab;
	public GameObject battleSkillItemInfoPerfab;
	
	
	
	public GameObject bottomCardPanel;
	public GameObject bottomBattlePanel;
	public GameObject fuhuoPanel;
	public GameObject gemBuyPanel;
	public GameObject confirmPanel;
	public GameObject successPanel;
	public GameObject failurePanel;
	public GameObject recipesModel;
	public GameObject gemInfoPanel;

	public GameObject optionPanel;
	public GameObject cloudPanel;


	public GameObject skillInfoPanel;
	public GameObject skillInfoContentPanel;
	
	public GameObject startPanel;

	public GameObject guidePanel;

	public Text lastText;

	public Text txtMonsterLife;
	public Text txtMonsterDefense;
	public Text txtMonsterSpeed;
	public Text txtMonsterForce;
	public Text txtMonsterBuffs;

	public Image imageMonsterIcon;
	public Text txtMonsterCount;
	public Image imageBoss;
	public Text txtHurtScore;

	/// <summary>
	/// Found on the main camera in Start. Every handler below assumes Start has already run.
	/// </summary>
	private LevelWorldController lwc;
	/// <summary>
	/// Set in Start when the guide has not been completed, and cleared by the guide's finish
	/// callback. While it is true, Update does nothing.
	/// </summary>
	private bool isShowingGuide;

	public List<QualityData> qualityData;
	private LevelData levelData;
	/// <summary>
	/// Time.time of the last countdown tick. It is reset when the guide finishes, so time spent in
	/// the guide does not shorten the countdown.
	/// </summary>
	public float lastTime;

		void Start()
		{
			btnRecipe.transform.Find("Text").GetComponent<Text>().text = GameData.getText("04");

			labLife.text = GameData.getText("46");

			lwc = Camera.main.GetComponent<LevelWorldController>();
			levelData=GameData.getSingleData<LevelData>(GlobalManager.selectLevel);

			// The castle is shown at full life as the level begins, for example 20/20.
			labLifeValue.text = levelData.CastleLife+"/"+levelData.CastleLife;
			txtWave.text = GameData.getText("37") + ":" + lwc.Wave + "/" + levelData.Waves.Count;
			
			showQualityValue(1);
		
			initSkill();
		
			
			var levelDatas = GameData.getAllData<LevelData>();

			// Level IDs are compared to the total level count, so they are taken to run from 1 to
			// N. The level whose ID equals N has no next level, so only the again button is
			// offered.
			if (this.levelData.ID == levelDatas.Count)
			{
				this.successPanel.GetComponent<SuccessPanel>().btnNext.gameObject.SetActive(false);
				this.successPanel.GetComponent<SuccessPanel>().btnAgain.gameObject.SetActive(true);
			}else{

				this.successPanel.GetComponent<SuccessPanel>().btnNext.gameObject.SetActive(true);
                this.successPanel.GetComponent<SuccessPanel>().btnAgain.gameObject.SetActive(false);
			}

			this.lastTime = Time.time;
			// Assigning through the property rather than the field also sets lastText to "Ready!".
			this.LastSecond = 2;


			var userData = GameData.getData<UserData>();
			if(userData.IsGuided == 0) // 未进行游戏引导，显示引导面板
			{
				isShowingGuide = true;
				// The start panel is activated only from this callback, after the guide ends.
				this.guidePanel.GetComponent<GuidePanel>().onGuideFinish += () =>
				{
					this.isShowingGuide = false;
					this.lastTime = Time.time;
					this.startPanel.SetActive(true);
				};
				this.guidePanel.SetActive(true);
			}
		}

		int lastSecond = 2;
		/// <summary>
		/// Countdown value whose setter also writes the banner: 2 shows "Ready!", 1 shows "Go!",
		/// and any other value leaves the text unchanged. Update keeps decrementing it past zero
		/// (2, 1, 0, -1, ...), so the start check sees 0 only during a one-second window.
		/// </summary>
		public int LastSecond 
		{
			get{
				return lastSecond;
			}
			set{
				lastSecond = value;
				if(lastSecond == 2)
				{
					lastText.text = "Ready!";
				}else if(lastSecond == 1)
				{
					lastText.text = "Go!";
				}
			}
		}

		/// <summary>
		/// Reloads the whole quality table on each call. It takes the row for the given level, or
		/// the last row when no row matches (for example, a level beyond the table). The row must
		/// hold at least five probabilities, and each is multiplied by 100 to become a percentage
		/// in the format text.
		/// </summary>
		public void showQualityValue(int level){
			qualityData = GameData.getAllData<QualityData>();
			var probabilityData = qualityData.FirstOrDefault(a=>a.Level == level);
			if(probabilityData == null)
			{
				probabilityData = qualityData.Last();
			}
			this.txtQualityValue.text = string.Format (GameData.getText("49"),probabilityData.Probabilitys[0]*100,probabilityData.Probabilitys[1]*100,probabilityData.Probabilitys[2]*100,probabilityData.Probabilitys[3]*100,probabilityData.Probabilitys[4]*100);
		}
		
		
		void Update()
		{
		
			if(isShowingGuide)
			{
				return;
			}
			
			// Escape works only in the Windows standalone player. It closes the result, recipe and
			// gem panels and opens the options panel.
			if(Application.platform == RuntimePlatform.WindowsPlayer){
				if(Input.GetKeyDown(KeyCode.Escape)){
						this.successPanel.SetActive(false);
						this.failurePanel.SetActive(false);
						this.recipesModel.SetActive(false);
						this.gemInfoPanel.SetActive(false);
						this.optionPanel.GetComponent<UIPanelBase>().Show(true);
				}

			}

			// Time.time is scaled, so the countdown runs faster at higher game speed and stalls
			// while timeScale is 0.
			if(Time.time - lastTime >= 1)
			{
				this.LastSecond--;
				this.lastTime = Time.time;
			}

			// Reaching 0 hides the start panel and hands control to the world controller by moving
			// it, once, from its start state into the placement state.
			if(this.LastSecond == 0 && lwc.gameState == GameState.开始){
				this.startPanel.SetActive(false);
				lwc.gameState = GameState.提示放置;
			}

			// Called every frame. When nothing is selected, the monster labels keep their last
			// values.
			showMonsterInfo(lwc.currentSelectMonster);
		}
		
		private void showMonsterInfo(GameObject monster){
			if(monster != null) 
			{
				var monsterController = monster.GetComponent<Monster>();
				this.txtMonsterLife.text = monsterController.Life + "/" + monsterController.LifeBase;
				// Shows the base value followed by the change in red. The format "+#;-#;0" adds
				// the sign: with base 10 and current 7, the label reads 10 then a red -3. When the
				// values match, only the base is shown.
				var defenseAdd = monsterController.Defense ==  monsterController.DefenseBase ? string.Empty :"<color=#d71345>" + (monsterController.Defense - monsterController.DefenseBase).ToString("+#;-#;0") +"</color>";
				txtMonsterDefense.text = monsterController.DefenseBase + defenseAdd;
				
				var moveSpeedAdd = monsterController.MoveSpeed ==  monsterController.MoveSpeedBase ? string.Empty :"<color=#d71345>" + (monsterController.MoveSpeed - monsterController.MoveSpeedBase).ToString("+#;-#;0") +"</color>";
				txtMonsterSpeed.text = monsterController.MoveSpeedBase + moveSpeedAdd;

				this.txtMonsterForce.text = monsterController.AttackForce.ToString();

				var strBuffs = string.Empty;
				// Each buff adds its category title and level, followed by a space.
				foreach (var buff in monsterController.Buffs) 
				{
					strBuffs += buff.Ability.AbilityCategory.Title + buff.Ability.Level + " "; 
				}
				this.txtMonsterBuffs.text =  strBuffs ;
			}

		}
		
		public void returnCastle(){
			// The scale is reset to 1 so that a paused or sped-up scale does not carry into the
			// Main scene.
			Time.timeScale = 1;
			GlobalManager.loadScene ("Main");
			playSoundEffect();
		}

		public void goToNextLevel(){
				// The next level is the current ID plus one. Start hides this button on the last
				// level.
				GlobalManager.loadLevel(lwc.levelData.ID + 1);
			playSoundEffect();
		}

		public void againLevel(){
			// Both result panels are hidden before the world controller resets the level.
			// setAgainLevel does the same from the options panel.
			failurePanel.GetComponent<UIPanelBase>().Hide(false);
			successPanel.GetComponent<UIPanelBase>().Hide(false);
			lwc.levelRefresh();
			playSoundEffect();
		}

		public void setAgainLevel(){
			optionPanel.GetComponent<UIPanelBase>().Hide(false);
			lwc.levelRefresh();
			playSoundEffect();
		}
		
		public void onShareClicked()
		{
			var datetimeStr = Time.time.ToString();
			var fileName = "tmp-"+datetimeStr+"-screenshot.png";
		}
		
		
		public void showBottomPanel(BottomPanelCategory category)
		{
			// The battle panel is hidden first and shown again only for 战斗界面. The 卡牌界面 case leaves
			// it hidden and toggles nothing else.
			this.bottomBattlePanel.SetActive(false);

			switch (category) 
			{
				case BottomPanelCategory.卡牌界面:
					break;
				case BottomPanelCategory.战斗界面:
                    bottomBattlePanel.SetActive(true);
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Uses the first user hero with IsBattle set. Each ability ID is resolved at that hero's
		/// level, and IDs with no match are skipped. Each button is parented with
		/// worldPositionStays false so that it keeps its prefab layout inside the panel. The icon
		/// path is Graphics/Skills/ plus the ability's PicName.
		/// </summary>
		public void initSkill()
		{
			UserData userData = GameData.getData<UserData>();
			var userHeroData = userData.Heros.FirstOrDefault(a => a.IsBattle == true);

			if (userHeroData != null)
			{
				int heroId = userHeroData.ID;
				int heroLevel = userHeroData.Level;

				var heroData = GameData.getSingleData<HeroData>(heroId);
                
                if (heroData != null)
				{
					var heroAbilitys = heroData.Abilitys;
				    foreach(var heroAbilityId in heroAbilitys)
					{
						var heroAbility = HeroAbility.getSingle(heroAbilityId, heroLevel);
						if(heroAbility != null)
						{
							var battleSkill = Instantiate(battleSkillPerfab,Vector3.zero,Quaternion.identity);
							Sprite tmpImg = Resources.Load<Sprite> ("Graphics/Skills/"+heroAbility.AbilityCategory.PicName);
							battleSkill.transform.SetParent( bottomBattlePanel.transform,false);
							var skill = battleSkill.GetComponent<BattleSkillPanel>();
							skill.iconImage.GetComponent<Image>().sprite = tmpImg;
							skill.ability = heroAbility;
						}
					}
				}
			}	
		}
		
		
		public void showSetPanel()
		{
			this.cloudPanel.SetActive(true);
			optionPanel.GetComponent<UIPanelBase>().Show(true);
		}

		public void showSuccessPanel()
		{
			
			// Each dialog turns on the cloud overlay before its panel appears.
			this.cloudPanel.SetActive(true);
			successPanel.GetComponent<UIPanelBase>().Show(true);
			this.successPanel.GetComponent<SuccessPanel>().levelSuccess();
		}
		
		
		public void showFuhuoPanel()
		{
			this.cloudPanel.SetActive(true);
			// With no resurrections left, the failure panel opens. Otherwise, the FuhuoPanel is
			// shown instead.
			if (lwc.resurrectionCount <= 0)
			{
				failurePanel.GetComponent<UIPanelBase>().Show(true);
				this.failurePanel.GetComponent<FailurePanel>().levelFailure();
			}
			else
			{
				fuhuoPanel.GetComponent<UIPanelBase>().Show(true);
				this.fuhuoPanel.GetComponent<FuhuoPanel>().showFuhuo();
			}

		}

		public void showGemInfoPanel()
		{
			this.cloudPanel.SetActive(true);
			gemInfoPanel.GetComponent<UIPanelBase>().Show(true);
		}

		public void ShowRecipeDialog()
		{
			this.cloudPanel.SetActive(true);
			recipesModel.GetComponent<UIPanelBase>().Show(true);
			recipesModel.GetComponent<RecipeModelPanel>().Init();
		}

		public void ShowTips(string text)
		{
			// Keeps only one tip on screen. RemoveTips destroys a single object tagged "Tips", so
			// the tips prefab needs that tag for a new tip to replace the old one.
			RemoveTips();

			var item = Instantiate(tips,Vector3.zero,Quaternion.identity);
			// SetParent here keeps the world position, so the tip is not re-laid-out relative to
			// this object.
			item.transform.SetParent(this.transform);
			item.text = text;


		}
		public void RemoveTips()
		{
			var tipsGo = GameObject.FindGameObjectWithTag("Tips");
			if(tipsGo != null)
			{
				Destroy(tipsGo);
			}
		}


		public void gamePauseControl()
		{
			Sprite tmpPlayImg = Resources.Load<Sprite> ("Graphics/ui-btn-play");
			Sprite tmpPauseImg = Resources.Load<Sprite> ("Graphics/ui-btn-pause");
			// Resuming restores lwc.gameSpeed rather than 1, so a sped-up game resumes at the same
			// speed.
			if(Time.timeScale == 0)
			{
				Time.timeScale =  lwc.gameSpeed;
				this.btnPause.GetComponent<Image>().sprite = tmpPlayImg;
			}else
			{
				Time.timeScale = 0;
				this.btnPause.GetComponent<Image>().sprite = tmpPauseImg;
			}
			playSoundEffect();
		}

		/// <summary>
		/// 游戏速度控制
		/// </summary>
		public void gameSpeedControl()
		{

			// Starting from 1, the speed cycles 1, 2, 4 and back to 1.
			if (lwc.gameSpeed == 4)
			{
				lwc.gameSpeed = 1;
			}
			else
			{
				lwc.gameSpeed *= 2;
			}

			// While paused, only the stored speed changes, and the next resume applies it.
			if (Time.timeScale != 0)
			{
				Time.timeScale = lwc.gameSpeed;
			}

			// The sprite name comes from the integer speed, for example Graphics/ui-btn-speed-x2.
			Sprite tmpImg = Resources.Load<Sprite> ("Graphics/ui-btn-speed-x"+(int)lwc.gameSpeed);
			this.btnSpeed.GetComponent<Image>().sprite = tmpImg;
			playSoundEffect();
		}


		/// <summary>
		/// Resets both button images and unpauses at the controller's current speed.
		/// </summary>
		public void onSpeedRefresh()
		{
			Sprite tmpPlayImg = Resources.Load<Sprite> ("Graphics/ui-btn-play");
			this.btnPause.GetComponent<Image>().sprite = tmpPlayImg;

			Sprite tmpImg = Resources.Load<Sprite> ("Graphics/ui-btn-speed-x"+(int)lwc.gameSpeed);
			this.btnSpeed.GetComponent<Image>().sprite = tmpImg;
			Time.timeScale = lwc.gameSpeed;
		}

		public void showSkillInfoPanel()
		{
			this.skillInfoPanel.SetActive(true);
			// The content is cleared first so that reopening the panel does not duplicate entries.
			// The hero and ability lookup matches initSkill.
			skillInfoContentPanel.RemoveAllChildren();
			UserData userData = GameData.getData<UserData>();
			var userHeroData = userData.Heros.FirstOrDefault(a => a.IsBattle == true);
			
			if (userHeroData != null)
			{
				int heroId = userHeroData.ID;
				int heroLevel = userHeroData.Level;
				
				var heroData = GameData.getSingleData<HeroData>(heroId);
				
				if (heroData != null)
				{
					var heroAbilitys = heroData.Abilitys;
					foreach(var heroAbilityId in heroAbilitys)
					{
						var heroAbility = HeroAbility.getSingle(heroAbilityId, heroLevel);
						if(heroAbility != null)
						{
							var battleSkill = Instantiate(battleSkillItemInfoPerfab,Vector3.zero,Quaternion.identity);
							Sprite tmpImg = Resources.Load<Sprite> ("Graphics/Skills/"+heroAbility.AbilityCategory.PicName);
							battleSkill.transform.SetParent( skillInfoContentPanel.transform,false);
							var skill = battleSkill.GetComponent<BattleSkillItemInfoPanel>();
							skill.imgHero.GetComponent<Image>().sprite = tmpImg;
							skill.txtDes.text = heroAbility.Description;
							skill.txtTitle.text = heroAbility.AbilityCategory.Title;
							skill.txtLevel.text = "Lv" + heroAbility.Level;

						}
					}
					
				}
			}
		}


		public void closeSkillInfoPanel()
		{
			this.skillInfoPanel.SetActive(false);
		}

		void playSoundEffect ()
		{
			// Passes the shared UI clip name to the overload that takes a string.
			this.playSoundEffect ("sound-ui-opera");
		}

		public void btnView1()
		{
			CameraManager camera = Camera.main.GetComponent<CameraManager>();
			// btnView1 zooms to the camera's maximum size and btnView2 to its minimum.
			camera.size = camera.maxSize;
			playSoundEffect();
		}

		public void btnView2()
		{
			
			CameraManager camera = Camera.main.GetComponent<CameraManager>();
			camera.size = camera.minSize;
			playSoundEffect();
		}
	}

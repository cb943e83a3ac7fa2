/*
 * Builds the game's three scenes in code. Each builder makes objects, adds components, wires
 * serialized fields with Set and click handlers with Btn or AddPersistentListener, and hands key
 * components to GameContent. Register must run before the first LoadScene. SceneManager then runs
 * a builder inside Engine.Build, which holds back Awake until the builder returns, so every field
 * set here is in place when the scripts wake. Set throws an ArgumentException naming the type and
 * field when the field does not exist, so a renamed script field stops the scene from building.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	/// <summary>The scenes the game loads, made in code with the objects and wiring their scene files hold.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			// From here on, resource paths with no text file are built by Art.Load.
			Resources.Provider = Art.Load;
			SceneManager.Register("GameMain", GameMainScene);
			SceneManager.Register("Map2", Map2Scene);
			SceneManager.Register("Map", MapScene);
		}

		/// <summary>
		/// Only named children are made under the gauge; none of its fields are set.
		/// </summary>
		static ProgressGauge Gauge(string name, Transform parent)
		{
			var gauge = Add<ProgressGauge>(name, parent);
			foreach (var part in new[] { "LeftOctagon", "RightOctagon", "FrontBar", "BackBar" }) Add<Image>(part, gauge.transform);
			Label("Level", gauge.transform);
			Label("NextLevel", gauge.transform);
			return gauge;
		}

		/// <summary>The parts both shops hold: the progress text, Back, and the detail of a locked achievement.</summary>
		static void ShopParts(MonoBehaviour shop)
		{
			// Shop and ShopB must each declare every field named here, or Set throws while the
			// scene is built.
			Set(shop, "m_Progress", Label("txtShopProgress", shop.transform));
			Btn("btnBack", shop.transform, shop, "OnBack");
			var detail = Obj("Detail", shop.transform).transform;
			Set(shop, "m_Detail", detail);
			Set(shop, "m_DetailImage", Add<Image>("DetailImage", detail));
			Set(shop, "m_DetailDescription", Label("txtDescription", detail));
			Set(shop, "m_DetailProgress", Label("txtDetailProgress", detail));
			Btn("btnOK", detail, shop, "OnDetailOkClick");
		}

		static void GameMainScene()
		{
			var content = Add<GameContent>("GameContent");
			var main = Add<GameMain>("GameMain");
			main.gameObject.AddComponent<VoodooPurchaseDelegate>();
			Set(main, "gameContent", content);
			Add<HapticManager>("HapticManager");
			Add<ABTest>("ABTest");
			content.stageBuilder = Add<StageBuilder>("StageBuilder");
			content.inputManager = Add<InputManager>("InputManager");

			var camera = Add<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.gameObject.AddComponent<Skybox>();
			content.camaraControl = camera.gameObject.AddComponent<CameraControl>();

			var trail = Add<TrailRenderer>("PlayerTrail");
			content.playerTrail = trail.gameObject.AddComponent<PlayerTrail>();
			content.resultParticle = Add<ParticleSystem>("ResultParticle");

			// HUD: the children its Awake looks for.
			var hud = Add<Hud>("Hud");
			content.hud = hud;
			var safe = Obj("SafeArea", hud.transform).transform;
			// The resize script is pointed at its own object's transform.
			Set(safe.gameObject.AddComponent<SafeAreaResize>(), "safeAreaContent", safe);
			Label("Score", safe);
			Label("BestScore", safe);
			// The crystal count label is named Text and sits under the Crystal image;
			// Session.Screen prints such labels with their parent's name, as Crystal/Text.
			Label("Text", Add<Image>("Crystal", safe).transform);
			Gauge("ProgressGauge", safe);
			Btn("btnStart", safe, hud, "OnClickStart");
			Label("txtNotification", safe);
			Add<Text>("GetScore", safe).gameObject.AddComponent<GetScoreTextAnimation>();

			// Idle menu: the settings button swaps the main and settings panels.
			var idle = Add<IdleUI>("IdleUI");
			content.idleUI = idle;
			var mainPanel = Obj("MainPanel", idle.transform).transform;
			var settingPanel = Obj("SettingPanel", idle.transform).transform;
			Set(idle, "m_MainPanel", mainPanel);
			Set(idle, "m_SettingPanel", settingPanel);
			// The settings button is a child of IdleUI rather than of either panel, so it stays
			// active whichever panel is turned off.
			Set(idle, "m_SettingButton", Add<Button>("btnSettings", idle.transform));
			Set(idle, "m_NoAdsButton", Add<Button>("btnNoAds", mainPanel));
			var shopButton = Add<Button>("btnShop", mainPanel);
			Set(idle, "m_ShopButton", shopButton);
			// The dot sits under the shop button; Session.Screen reports it whenever an active
			// object named Notification exists.
			Set(idle, "m_NotificationIcon", Add<Image>("Notification", shopButton.transform));
			Set(idle, "m_MapButton", Add<Button>("btnMap", mainPanel));
			Set(idle, "m_LeftButton", Add<Button>("btnLeft", mainPanel));
			Set(idle, "m_RightButton", Add<Button>("btnRight", mainPanel));
			var unlock = Obj("UnlockCondition", mainPanel).transform;
			Set(idle, "m_UnlockCondition", unlock);
			Set(idle, "m_UnlockConditionText", Label("UnlockText", unlock));
			Set(idle, "m_UnlockConditionProgress", Add<Image>("UnlockProgress", unlock));
			Set(idle, "m_RestorePurchaseButton", Add<Button>("btnRestore", settingPanel));
			Set(idle, "m_PlivacyPolicyButton", Add<Button>("btnPrivacy", settingPanel));

			// Result screen.
			var result = Add<ResultControl>("ResultControl");
			content.resultControl = result;
			result.gameObject.AddComponent<Canvas>();
			Set(result, "m_Animator", result.gameObject.AddComponent<Animator>());
			// m_PanelA, m_PanelB, m_TxtSuccess, m_TxtFailure, m_Ui and m_Buttons take GameObjects,
			// while the other fields take components. Set passes the value unchanged, so a
			// mismatch with the field's type throws.
			Set(result, "m_PanelA", Obj("PanelA", result.transform));
			var panelB = Obj("PanelB", result.transform).transform;
			Set(result, "m_PanelB", panelB.gameObject);
			Set(result, "m_ProgressGauge", Gauge("ResultGauge", panelB));
			Set(result, "m_ProgressText", Label("txtProgress", panelB));
			Set(result, "m_ScoreText", Label("txtScore", panelB));
			Set(result, "m_CrystalText", Label("txtCrystal", panelB));
			Set(result, "m_TxtSuccess", Obj("TxtSuccess", result.transform));
			Set(result, "m_TxtFailure", Obj("TxtFailure", result.transform));
			var ui = Obj("Ui", result.transform).transform;
			Set(result, "m_Ui", ui.gameObject);
			Btn("Bg", ui, result, "OnBgClick");
			var continuePanel = Add<ContinuePanel>("ContinuePanel", ui);
			Set(result, "m_ContinuePanel", continuePanel);
			Set(continuePanel, "m_Progress", Add<Image>("ContinueProgress", continuePanel.transform));
			Btn("btnContinue", continuePanel.transform, continuePanel, "OnClickContinue");
			var buttons = Obj("Buttons", ui).transform;
			Set(result, "m_Buttons", buttons.gameObject);
			// m_NextButton keeps the Button that Btn returns; Retry and Map are wired only as
			// clicks.
			Set(result, "m_NextButton", Btn("btnNext", buttons, result, "OnNextClick"));
			Btn("btnRetry", buttons, result, "OnRetryClick");
			Btn("btnMap", buttons, result, "OnMapClick");

			// First shop: the achievement gallery.
			var shop = Add<Shop>("Shop");
			content.shop = shop;
			var shopContent = Obj("Content", shop.transform).transform;
			Set(shop, "m_Content", shopContent);
			Set(shop, "m_Wrap", Obj("Wrap", shopContent).transform);
			ShopParts(shop);

			// Second shop, with scenery: reached only by an ABTest edit.
			var shopB = Add<ShopB>("ShopB");
			content.shopB = shopB;
			var scroll = shopB.gameObject.AddComponent<ScrollRect>();
			Set(shopB, "m_ScrollRect", scroll);
			var shopBContent = Obj("Content", shopB.transform).transform;
			Set(shopB, "m_Content", shopBContent);
			Set(shopB, "m_PlayeView", Obj("PlayerView", shopBContent).transform);
			Set(shopB, "m_EnvironmentView", Obj("EnvironmentView", shopBContent).transform);
			ShopParts(shopB);
			foreach (var tab in new[] { "TabPlayer", "TabEnvironment" })
			{
				var skinTab = Add<SkinTabButton>(tab, shopB.transform);
				// GetComponent on the next line finds this same Button, so m_Button and the
				// OnClick listener share one component.
				Set(skinTab, "m_Button", skinTab.gameObject.AddComponent<Button>());
				skinTab.GetComponent<Button>().onClick.AddPersistentListener(skinTab, "OnClick");
				Set(skinTab, "m_Disable", Add<Image>("Disable", skinTab.transform));
				// The field names follow the tab names: m_TabPlayer and m_TabEnvironment.
				Set(shopB, "m_" + tab, skinTab);
			}

			var popup = Add<UnlockPopup>("UnlockPopup");
			((RectTransform)popup.transform).anchoredPosition = new Vector2(0, 110);
			content.unlockPopup = popup;
			Set(popup, "m_Skin", Add<Image>("Skin", popup.transform));
		}

		static MapDialog Dialog()
		{
			var dialog = Add<MapDialog>("MapDialog");
			Set(dialog, "levelText", Label("txtLevel", dialog.transform));
			Set(dialog, "crystalText", Label("txtCrystal", dialog.transform));
			Set(dialog, "crystalImage", Add<Image>("Crystal", dialog.transform));
			Set(dialog, "crystalFullImage", Add<Image>("CrystalFull", dialog.transform));
			Btn("btnPlay", dialog.transform, dialog, "OnClick");
			Btn("btnClose", dialog.transform, dialog, "Close");
			// The dialog starts inactive, so Engine.AwakeTree skips its Awake at scene build, and
			// Session.Tap and Screen ignore its buttons until something activates it.
			Hide(dialog);
			return dialog;
		}

		static void Map2Scene()
		{
			var map = Add<Map2>("Map2");
			var scroll = map.gameObject.AddComponent<ScrollRect>();
			var content = Obj("Content", map.transform).transform;
			Set(map, "scrollRect", scroll);
			Set(map, "scrollContent", content);
			Set(map, "bgView", Obj("BgView", content).transform);
			Set(map, "mapView", Obj("MapView", content).transform);
			Set(map, "gridView", Obj("GridView", content).transform);
			// The three colors go in as a List<Color>, because Set must match the field's type
			// exactly.
			Set(map, "colors", new List<Color> { new Color(0.17f, 0.55f, 0.42f), new Color(0.82f, 0.76f, 0.4f), new Color(0.97f, 0.35f, 0.03f) });
			Set(map, "mapDialog", Dialog());
		}

		static void MapScene()
		{
			var map = Add<MapParallax>("MapParallax");
			var scroll = map.gameObject.AddComponent<ScrollRect>();
			// Changes to the scroll position call OnScrollValueChanged on the map through a
			// persistent listener.
			scroll.onValueChanged.AddPersistentListener(map, "OnScrollValueChanged");
			var content = Obj("Content", map.transform).transform;
			Set(map, "scrollRect", scroll);
			Set(map, "scrollContent", content);
			foreach (var view in new[] { "distantView", "closeView", "nearView" })
			{
				// Each layer hangs off the map itself, not the scrolled Content, so moving Content
				// does not move it. Its three Scenery children stand 1000 apart in y, at 0, 1000
				// and 2000.
				var layer = Obj(view, map.transform).transform;
				for (int i = 0; i < 3; i++) Obj("Scenery" + i, layer, new Vector3(0, 1000 * i, 0));
				Set(map, view, layer);
			}
			Set(map, "gridView", Obj("GridView", content).transform);
			Set(map, "mapDialog", Dialog());
		}
	}
}

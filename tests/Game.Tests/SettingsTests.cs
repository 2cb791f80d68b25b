/*
 * Tests the settings popup and the tabs: the sound toggle's saved flag, its animation and muting,
 * the feedback mail and the external links with their offline refusal, tab selection colours, and
 * an image written to disk for sharing. The sound test depends on order: one-shots are counted
 * while muted, then checked for the tab sound once sound is back on.
 */
using System.IO;
using System.Linq;
using Core.Audio;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	private static PopupSettings OpenSettings(GameScene scene)
	{
		scene.SettingsButton.onClick.Invoke();
		return Object.FindObjectOfType<PopupSettings>();
	}

	[Fact]
	public void SoundToggleIsSavedAndMutesAndTheFeedbackEmailIsEscaped()
	{
		GameScene scene = Scenes.Fresh();
		PopupSettings settings = OpenSettings(scene);
		UI.UIAnimator toggle = settings.GetComponentInChildren<UI.UIAnimator>();
		var oneShots = AudioManager.Instance.GetComponent<AudioSource>().PlayedOneShots;

		settings.OnSoundToggle();
		Assert.Equal(0, PlayerPrefs.GetInt("audio_enabled"));
		Assert.Equal("OntoOff", toggle.GetCurrentAnim());
		int played = oneShots.Count;
		scene.PowerUpsButton.onClick.Invoke();
		// While muted, the tab press adds no one-shot to the played list.
		Assert.Equal(played, oneShots.Count);

		settings.OnSoundToggle();
		Assert.Equal(1, PlayerPrefs.GetInt("audio_enabled"));
		Assert.Equal("OfftoOn", toggle.GetCurrentAnim());
		scene.UpgradesButton.onClick.Invoke();
		Assert.Equal("SWITCH_TAB", oneShots.Last().name);

		settings.CreateFeedbackEmail();
		string playerId = PlayerHandler.Instance.GetPlayerID();
		// Spaces are escaped as %20 and the colon as %3A, with the player ID at the end of the
		// body.
		Assert.Equal("mailto:feedback@example.com?subject=Pinball%20Idle%20feedback&body=Player%20ID%3A%20" + playerId, StandIn.OpenedURLs.Single());
		Core.Analytics.Handler.FlushSession();
		StandIn.Steps(2);
		Assert.Contains(Backend.AnalyticsEvents, e => e.name == "email_feedback_clicked" && e.playerID == playerId);
	}

	[Fact]
	public void LinksAreRefusedOfflineWithTheNoConnectionPopup()
	{
		PopupSettings settings = OpenSettings(Scenes.Fresh());
		StandIn.Online = false;
		settings.OpenEllavioTwitter();
		settings.OpenEllavioFacebook();
		settings.CreateFeedbackEmail();
		StandIn.Step();
		// Each offline call opens its own popup, and none of them opens a URL.
		Assert.Equal(3, Object.FindObjectsOfType<PopupNoConnection>().Length);
		Assert.Empty(StandIn.OpenedURLs);
	}

	[Fact]
	public void PressingATabSelectsItAndDeselectsTheOthers()
	{
		GameScene scene = Scenes.Fresh();
		scene.PowerUpsButton.onClick.Invoke();
		Assert.False(scene.PowerUpsButton.interactable);
		Assert.True(scene.PowerUps.gameObject.activeSelf);
		// The selected tab's label is white, and the others are black.
		Assert.Equal(Color.white, scene.Tabs[1].GetComponentInChildren<Text>().color);
		Assert.True(scene.UpgradesButton.interactable);
		Assert.False(scene.Upgrades.gameObject.activeSelf);
		Assert.Equal(Color.black, scene.Tabs[0].GetComponentInChildren<Text>().color);
	}

	[Fact]
	public void SharingAnImageWritesItUnderPersistentDataAndPassesItsPath()
	{
		Scenes.Fresh();
		byte[] image = { 0xFF, 0xD8, 0x01, 0x02 };
		Core.Utils.AndroidNativeShare.PostImage("https://example.com/game", image);
		string call = StandIn.JavaCalls.Last();
		// The path is the call's last argument: the text after the last comma, with the closing
		// bracket trimmed.
		string path = call.Substring(call.LastIndexOf(',') + 1).TrimEnd(')');
		Assert.StartsWith(Application.persistentDataPath, path);
		Assert.Equal(image, File.ReadAllBytes(path));
		Assert.Contains("Sharing.PostImage(NativeDelegate", call);
		// The written file is deleted so it does not stay under the persistent data path.
		File.Delete(path);
	}
}

/*
 * Checks the lobby, stored weapon slots, saved preferences and Android ads. Each test starts the
 * game with Boot, drives clicks, typing and frames through Engine, and reads drawn text with
 * Shows; a second Boot checks what survives a restart.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class LobbyTests : Play
{
	[Fact]
	public void Job01_Lobby_CreateRoomJoinsItAndLoadsTheMap()
	{
		Boot();
		Assert.True(Shows("[Create Room]") && Shows("Players in game: 0") && Shows("Version: 1.0"));
		Assert.StartsWith("Player", PhotonNetwork.playerName);
		Room();
		Assert.True(PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
		Assert.Equal("TDMCity", Application.loadedLevelName);
		Assert.Equal(PhotonNetwork.playerName, PlayerPrefs.GetString("Name"));
	}

	[Fact]
	public void Job01_Lobby_JoinsOnlyARoomThatOthersMadeAndTakesTheTypedName()
	{
		Boot();
		Engine.Type(50f, 115f, "Neo");
		// No room exists yet, so this click leaves the player outside any room.
		Engine.Click(50f, 75f);
		Engine.Run(0.1f);
		Assert.False(PhotonNetwork.inRoom);
		Assert.Equal("Neo", PhotonNetwork.playerName);
		// Once another player makes a room, the lobby text changes and the same button position
		// joins it.
		PhotonServer.MakeRoom("Tibers", "Host");
		Engine.Frame();
		Assert.True(Shows("The room has been created") && Shows("Players in game: 1"));
		Assert.False(Shows("[Create Room]"));
		Engine.Click(50f, 75f);
		Engine.Run(0.2f);
		Assert.Equal("TDMCity", Application.loadedLevelName);
		Assert.Equal("Host", PhotonNetwork.masterClient.name);
	}

	[Fact]
	public void Job12_WeaponSlots_NewPlayerGetsThreeWeaponsWithPicturesKeptForTheNextStart()
	{
		Boot();
		for (int i = 0; i < 3; i++) Assert.Equal(256, WeaponsGame.GetWeaponTexture(i).width);
		Assert.Equal(3, WeaponsGame.GetSlot());
		Assert.Equal(3, WeaponsGame.GetSelectWeapons().Count);
		// The three starting weapons hold at most 60, 120 and 180 rounds, in the order of
		// Scenes.Views.
		Assert.Equal(new[] { 60, 120, 180 }, Scenes.Views().Select(WeaponsGame.GetMaxAmmo));
		// Weapon 0 is compared in its zip form across the restart below.
		string kept = WeaponData.ToZip(WeaponsGame.GetWeaponData(0));
		WeaponsGame.DeleteWeapon(1);
		Assert.Null(WeaponsGame.GetWeaponTexture(1));
		Assert.Equal(1, WeaponsGame.GetSlot());
		Assert.True(WeaponsGame.HasDeleteWeapon());
		Boot();
		Assert.Equal(kept, WeaponData.ToZip(WeaponsGame.GetWeaponData(0)));
		Assert.False(WeaponsGame.HasWeapon(1));
		WeaponsGame.DeleteWeapon(2);
		Assert.False(WeaponsGame.HasDeleteWeapon());
	}

	[Fact]
	public void Job21_SavedData_SurvivesANewRunObscuredAndBadDataReadsAsDefault()
	{
		Boot();
		Assert.Equal(0.3f, PlayerPrefsSystem.GetSensitivity().x);
		PlayerPrefsSystem.SetMoney(10);
		PlayerPrefsSystem.AddMoney(5);
		PlayerPrefsSystem.AddKills();
		PlayerPrefsSystem.AddDeaths();
		PlayerPrefsSystem.SetPlayerName("Neo");
		PlayerPrefsSystem.SetSensitivity(new Vector2(0.5f, 0.7f));
		PlayerPrefsSystem.SetSound(false);
		// The name is not stored as plain text under its key.
		Assert.DoesNotContain("Neo", PlayerPrefs.GetString("PlayerName"));
		Boot();
		Assert.Equal((15, 1, 1, "Neo", 0.7f, false), (PlayerPrefsSystem.GetMoney(), PlayerPrefsSystem.GetKills(), PlayerPrefsSystem.GetDeaths(), PlayerPrefsSystem.GetPlayerName(), PlayerPrefsSystem.GetSensitivity().y, PlayerPrefsSystem.GetSound()));
		Assert.True(PlayerPrefsSystem.GetFirstStart());
		// A stored value that cannot be read as money gives 0.
		PlayerPrefs.SetString("Money", "garbage");
		Assert.Equal(0, PlayerPrefsSystem.GetMoney());
		// With another crypto key, the stored name reads as an empty string.
		ObscuredPrefs.SetNewCryptoKey("another key");
		Assert.Equal("", PlayerPrefsSystem.GetPlayerName());
	}

	[Fact]
	public void Job23_Ads_InterstitialLoadsOnAndroidShowsAndLoadsAgain()
	{
		Scenes.Boot(GameMode.GameList.TeamDeathMatch, prefs);
		Application.platform = RuntimePlatform.Android;
		// The first frame runs AdSystem's Start after the platform has been switched, so
		// OnGoogleInit sees Android and requests an ad.
		Engine.Frame();
		Assert.True(AdMobAndroid.isInterstitalReady());
		AdSystem.OnGoogleShowInterstital();
		Assert.Equal(1, AdMobAndroid.shown);
		// Showing an ad leaves one ready again for the next call.
		Assert.True(AdMobAndroid.isInterstitalReady());
		Boot();
		Assert.False(AdMobAndroid.isInterstitalReady());
	}
}

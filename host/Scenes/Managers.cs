// The objects that live for the whole run (in the game they come up with the first scene and are kept with
// DontDestroyOnLoad): product settings, the game's OverRideEvents, analytics, files, purchases, UI refs and
// the service stand-ins. Built once, before the first scene's other objects, so their Awake runs first.
using System;
using UnityEngine;

namespace Host.Scenes
{
	public static class Managers
	{
		public static void Ensure()
		{
			if (AnalyticsHandler.instance != null) return;
			GameObject go = new GameObject("Managers");
			ProjectSelector ps = go.AddComponent<ProjectSelector>();
			ps.CurrentGameType = (ProjectSelector.GameType)Enum.Parse(typeof(ProjectSelector.GameType), Game.Current.Game);
			ps.ProductName = "Puzzle " + Game.Current.Game;
			ps.PackageIdAndroid = "com.example." + Game.Current.Game.ToLowerInvariant();
			ps.VersionCode = 1;
			ps.EnableNoMovesVideo = true;
			go.AddComponent(OverrideType(ps.CurrentGameType));
			go.AddComponent<AnalyticsHandler>();
			go.AddComponent<SaveAndReadFromFile>();
			go.AddComponent<IAPMobile>();
			go.AddComponent<AdmobAdsImp>();
			UIRefsAbstractImp refs = go.AddComponent<UIRefsAbstractImp>();
			Make.FillSprites(refs);
			Make.Obj<CrossPromotion>("CrossPromotion");
		}

		public static Type OverrideType(ProjectSelector.GameType game)
		{
			switch (game)
			{
				case ProjectSelector.GameType.BlockBlast2: return typeof(BlockBlastTwo.BloackBlastTwoOverRideEvents);
				case ProjectSelector.GameType.MatchThree2: return typeof(MatchThreeTwo.MatchThreeTwoOverRideEvents);
				case ProjectSelector.GameType.BubbleShooter: return typeof(BubbleShooter.BubbleShooterOverrideEvents);
				default: throw new ArgumentException("no game data for " + game);
			}
		}
	}
}

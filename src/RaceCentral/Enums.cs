namespace RaceCentral
{
    /// <summary>
    /// Shared enums of the game, imported with "using static RaceCentral.Enums;".
    /// </summary>
    public static class Enums
    {
        public enum GameModes { Cup, Tour, Event, MyTracks, TrackSend, Tutorial }

        public enum Window { StartMenu, Splash, InGame, RaceMenu, GarageMenu }

        /// <summary>
        /// Scene names; GameManager.LoadScene loads a value by its name.
        /// </summary>
        public enum Scene { SplashScene, InitScene, MenuScene, GameScene }

        public enum PopupType { Error, Information }

        public enum Size { Small, Medium, Large }

        /// <summary>
        /// Notification is the plain popup PopupManager fills; the cup popups keep their texts.
        /// </summary>
        public enum Popup { Notification, CupPreview, CupResult }

        public enum MenuTabTypes { Career, Tracks }

        public enum TimeAttackResults { GlobalRecord, PersonalRecord, NoImprovement, NoScoresError }

        public enum FinishedRaceType { TimeAttackRewards, TimeAttackScoreboards, CupFinish, CupScoreboards, EventFinish, TrackSend, MyTracks, LevelUp, TutorialRace }

        /// <summary>
        /// Collider tags of the road surfaces; index 3 is the sand.
        /// </summary>
        public static string[] RoadTags = { "Asphalt", "Gravel", "Grass", "Sand" };
    }
}

namespace Assets.Scripts
{
    public class GameMechanics
    {
        /// <summary>
        /// Private, so code outside the class gets the object only through Instance.
        /// </summary>
        private GameMechanics()
        {

        }

       
        private static GameMechanics instance;
        public static GameMechanics Instance
        {
            get
            {
                // The first read creates the object, and every later read returns that same one.
                if(instance == null)
                    instance = new GameMechanics();
                return instance;
            }
        }

        /// <summary>
        /// These fields are static and writable, so they are read without the instance, and a
        /// change anywhere is seen by every later reader.
        /// </summary>
        public static int ResarchBaseValue = 2;
        public static int MineralBaseValue = 3;
        public static int ResearchStationOnPlanetBaseValue = 4;
        public static int ResearchStationOnNebulaBaseValue = 1;
        public static int TechnologyLevelOnNebulaBaseValue = 1;
        public static int ExtractorBaseValue = 1;
        public static int SpaceStationOnPlanetBaseValue = 10;
        public static int SpaceStationOnNebulaBaseValue = 2;
        public static int DarkSpaceBaseValuePerTile = 3;
        public static int PlanetarySystemBaseValuePerTile = 2;
        public static int NebulaBaseValuePerTile = 1;
    }
}

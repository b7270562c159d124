/*
 * Builds the tutorial campaign in code. Ten missions each get an index, a Vector3, player
 * templates, a list of excluded types and tutorial steps, and are packed with a localized title
 * and description into a CampaignDTO. From mission to mission the setups open up step by step: the
 * player count grows from two to four, and the exclude list shrinks from ten entries in mission 1
 * to none in mission 9. Only missions 0 to 2 also receive text loaded from Resources.
 */
using System;
using System.Collections.Generic;



using Campaign;



using UnityEngine;

namespace Campaign
{
    public class TutorialConfigurationManager
    {
        /// <summary>
        /// Creates a new CampaignDTO on every call and caches nothing, so each call reloads the
        /// three mission text assets and runs the translation lookups again.
        /// </summary>
        public static CampaignDTO InitializeTutorialCampaign()
        {
            // Id and internal name are fixed; only the title and description come from
            // Translate.GetTranslate by key.
            int id = 1;
            string name = "Tutorial";
            String title = Translate.GetTranslate("CAMPAIGN_FIRST_TITLE");
            String description = Translate.GetTranslate("CAMPAIGN_FIRST_DESCRIPTION");
            // Fixed size of ten, and every index from 0 to 9 is filled below, so adding a mission
            // means enlarging this array; each Mission's first argument matches its slot.
            Mission[] missionList = new Mission[10];

            // Mission 0 is the only mission where player 1 is the AI (Tutorial0, yellow) and the
            // AiType.None player is player 2; it excludes only Emissary. Resources.Load returns
            // null for a missing asset and .text then throws, so Campaign/Mission0, Mission1 and
            // Mission2 must exist.
            missionList[0] = new Mission(0, new Vector3(-304f, 181f, 0), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    // Player ids start at 1 and are unique within each mission, and the
                    // AiType.None player keeps green and avatar_5 in every mission.
                    AiType = AiType.Tutorial0,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 1,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 2,
                    AvatarId = "avatar_5"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Emissary
            }, new[] {new TutorialData(TutorialItemType.ClosePlantearyArea), new TutorialData(TutorialItemType.CloseNebulaArea), new TutorialData(TutorialItemType.CloseDarkArea), new TutorialData(TutorialItemType.WinGame) }, (Resources.Load("Campaign/Mission0") as TextAsset).text);
            // Mission 1 swaps seats: the AiType.None player moves to id 1 and a Tutorial1 AI takes
            // id 2. Ten types are excluded, the longest list in the campaign, and the mission
            // repeats mission 0's four tutorial steps and its Vector3.
            missionList[1] = new Mission(1, new Vector3(-304f, 181f, 0), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Tutorial1,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.Extractor,
                ExcludeType.Minerals, 
                ExcludeType.ResearchStationOnNebula, 
                ExcludeType.ResearchStationOnPlanet, 
                ExcludeType.SpaceStation, 
                ExcludeType.Teleport, 
                ExcludeType.TradeStation,
                ExcludeType.Emissary, 
                ExcludeType.ResearchStation
            }, new[] { new TutorialData(TutorialItemType.ClosePlantearyArea), new TutorialData(TutorialItemType.CloseNebulaArea), new TutorialData(TutorialItemType.CloseDarkArea), new TutorialData(TutorialItemType.WinGame) }, (Resources.Load("Campaign/Mission1") as TextAsset).text);
            // Mission 2 drops Emissary from the exclude list, leaving nine entries, and its first
            // tutorial step is UseEmissary, matching that type. The opponent becomes a
            // TutorialDummy.
            missionList[2] = new Mission(2, new Vector3(285f, -250f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.Extractor,
                ExcludeType.Minerals, 
                ExcludeType.ResearchStationOnNebula, 
                ExcludeType.ResearchStationOnPlanet, 
                ExcludeType.SpaceStation, 
                ExcludeType.Teleport, 
                ExcludeType.TradeStation, 
                ExcludeType.ResearchStation
            }, new[] { new TutorialData(TutorialItemType.UseEmissary), new TutorialData(TutorialItemType.WinGame) }, (Resources.Load("Campaign/Mission2")as TextAsset).text);
            // From mission 3 on, no text asset is passed and WinGame is the only tutorial step.
            // Minerals, ResearchStationOnNebula and ResearchStation leave the exclude list, which
            // keeps six entries.
            missionList[3] = new Mission(3, new Vector3(-238f, -41f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.Extractor,
                ExcludeType.ResearchStationOnPlanet, 
                ExcludeType.SpaceStation, 
                ExcludeType.Teleport, 
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // Mission 4 removes ResearchStationOnPlanet from the excludes, leaving five.
            missionList[4] = new Mission(4, new Vector3(-53f, -203f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.Extractor,
                ExcludeType.SpaceStation, 
                ExcludeType.Teleport, 
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // Mission 5 is the first with three players: an Easy AI in red takes id 2, and the
            // TutorialDummy moves to id 3 with avatar_7. Teleport leaves the exclude list.
            missionList[5] = new Mission(5, new Vector3(5f, 9f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Easy,
                    PlayerColor = PlayerColors.RedColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 3,
                    AvatarId = "avatar_7"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.Extractor,
                ExcludeType.SpaceStation, 
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // Mission 6 keeps the three-player setup and removes Extractor, so only Exmiter,
            // SpaceStation and TradeStation stay excluded.
            missionList[6] = new Mission(6, new Vector3(98f, 227f, 0f), new List<PlayerTemplate>{
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Easy,
                    PlayerColor = PlayerColors.RedColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 3,
                    AvatarId = "avatar_7"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.SpaceStation, 
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // Missions 7 to 9 add a fourth player, a blue TutorialDummy with id 4 and avatar_8.
            // From here on, SpaceStation is no longer excluded.
            missionList[7] = new Mission(7, new Vector3(293f, 121f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Easy,
                    PlayerColor = PlayerColors.RedColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 3,
                    AvatarId = "avatar_7"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.BlueColor,
                    PlayerId = 4,
                    AvatarId = "avatar_8"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.Exmiter, 
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // Exmiter is no longer excluded, so only TradeStation remains.
            missionList[8] = new Mission(8, new Vector3(355f, -29f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Easy,
                    PlayerColor = PlayerColors.RedColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 3,
                    AvatarId = "avatar_7"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.BlueColor,
                    PlayerId = 4,
                    AvatarId = "avatar_8"
                }
            }, new List<ExcludeType>
            {
                ExcludeType.TradeStation
            }, new[] { new TutorialData(TutorialItemType.WinGame) });
            // The last mission passes an empty list rather than null, so nothing is excluded; its
            // Vector3 repeats mission 2's.
            missionList[9] = new Mission(9, new Vector3(285f, -250f, 0f), new List<PlayerTemplate>
            {
                new PlayerTemplate()
                {
                    AiType = AiType.None,
                    PlayerColor = PlayerColors.GreenColor,
                    PlayerId = 1,
                    AvatarId = "avatar_5"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.Easy,
                    PlayerColor = PlayerColors.RedColor,
                    PlayerId = 2,
                    AvatarId = "avatar_6"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.YellowColor,
                    PlayerId = 3,
                    AvatarId = "avatar_7"
                },
                new PlayerTemplate()
                {
                    AiType = AiType.TutorialDummy,
                    PlayerColor = PlayerColors.BlueColor,
                    PlayerId = 4,
                    AvatarId = "avatar_8"
                }
            }, new List<ExcludeType>(), new[] { new TutorialData(TutorialItemType.WinGame) });

            // The array reference goes to the DTO constructor with the missions in slot order 0 to
            // 9.
            return new CampaignDTO(
                id,
                name,
                title,
                description,
                missionList
            );
        }

        /// <summary>
        /// Color presets for the player templates above. Each getter builds a new Color from three
        /// RGB components, and Unity sets alpha to 1.
        /// </summary>
        internal class PlayerColors
        {
            /// <summary>
            /// Components use Unity's 0 to 1 range; for example, GreenColor is full green with no
            /// red or blue.
            /// </summary>
            internal static Color RedColor { get { return new Color(0.90588236f, 0.2f, 0.2f); } }
            internal static Color GreenColor { get { return new Color(0f, 1f, 0f); } }
            internal static Color YellowColor { get { return new Color(0.8666667f, 0.8666667f, 0f); } }
            internal static Color BlueColor { get { return new Color(0f, 0.58039216f, 1f); } }
        }
    }
}

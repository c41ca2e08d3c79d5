// Resource ids, as aapt generates them: 0x7F, type byte, entry number (names in ordinal order).

namespace JigsawPuzzlesPro
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int app_icon = 2131099648; // 0x7F060000
            public const int background = 2131099649; // 0x7F060001
            public const int bt_category_off = 2131099650; // 0x7F060002
            public const int bt_category_on = 2131099651; // 0x7F060003
            public const int bt_my_puzzle_off = 2131099652; // 0x7F060004
            public const int bt_my_puzzle_on = 2131099653; // 0x7F060005
            public const int bt_puzzle_piece_count_off = 2131099654; // 0x7F060006
            public const int bt_puzzle_piece_count_on = 2131099655; // 0x7F060007
            public const int bt_puzzles_off = 2131099656; // 0x7F060008
            public const int bt_puzzles_on = 2131099657; // 0x7F060009
            public const int bt_settings_off = 2131099658; // 0x7F06000A
            public const int bt_settings_on = 2131099659; // 0x7F06000B
            public const int button = 2131099660; // 0x7F06000C
            public const int error = 2131099661; // 0x7F06000D
            public const int icon = 2131099662; // 0x7F06000E
            public const int inGameMenu_audio = 2131099663; // 0x7F06000F
            public const int inGameMenu_audioOff = 2131099664; // 0x7F060010
            public const int inGameMenu_background = 2131099665; // 0x7F060011
            public const int inGameMenu_backgroundOff = 2131099666; // 0x7F060012
            public const int inGameMenu_home = 2131099667; // 0x7F060013
            public const int inGameMenu_music = 2131099668; // 0x7F060014
            public const int inGameMenu_musicOff = 2131099669; // 0x7F060015
            public const int inGameMenu_preview = 2131099670; // 0x7F060016
            public const int inGameMenu_previewOff = 2131099671; // 0x7F060017
            public const int inGameMenu_puzzleBackground = 2131099672; // 0x7F060018
            public const int inGameMenu_puzzleBackgroundOff = 2131099673; // 0x7F060019
            public const int inGameMenu_restart = 2131099674; // 0x7F06001A
            public const int inGameMenu_showEdges = 2131099675; // 0x7F06001B
            public const int inGameMenu_showEdgesOff = 2131099676; // 0x7F06001C
            public const int messageboxbackground = 2131099677; // 0x7F06001D
            public const int settings_bt_audio_off = 2131099678; // 0x7F06001E
            public const int settings_bt_audio_on = 2131099679; // 0x7F06001F
            public const int settings_bt_music_off = 2131099680; // 0x7F060020
            public const int settings_bt_music_on = 2131099681; // 0x7F060021
            public const int settings_full_game = 2131099682; // 0x7F060022
            public const int settings_no_ads = 2131099683; // 0x7F060023
            public const int settings_rate_us = 2131099684; // 0x7F060024
            public const int stat_cats = 2131099685; // 0x7F060025
            public const int stat_christmas = 2131099686; // 0x7F060026
            public const int stat_dogs = 2131099687; // 0x7F060027
            public const int stat_horses = 2131099688; // 0x7F060028
            public const int stat_men = 2131099689; // 0x7F060029
            public const int stat_monumeents = 2131099690; // 0x7F06002A
            public const int stat_my_puzzles = 2131099691; // 0x7F06002B
            public const int stat_n1 = 2131099692; // 0x7F06002C
            public const int stat_n2 = 2131099693; // 0x7F06002D
            public const int stat_n3 = 2131099694; // 0x7F06002E
            public const int stat_n4 = 2131099695; // 0x7F06002F
            public const int stat_number = 2131099696; // 0x7F060030
            public const int stat_places = 2131099697; // 0x7F060031
            public const int stat_sea_life = 2131099698; // 0x7F060032
            public const int stat_time = 2131099699; // 0x7F060033
            public const int stat_various = 2131099700; // 0x7F060034
        }

        public partial class Layout
        {
            public const int MessagePrefab = 2131361792; // 0x7F0A0000
            public const int SplashScreen = 2131361793; // 0x7F0A0001
            public const int messageDialog = 2131361794; // 0x7F0A0002
        }

        public partial class String
        {
            public const int Buy = 2131558400; // 0x7F0D0000
            public const int Callibrating = 2131558401; // 0x7F0D0001
            public const int DeletePuzzle = 2131558402; // 0x7F0D0002
            public const int Error = 2131558403; // 0x7F0D0003
            public const int GoHome = 2131558404; // 0x7F0D0004
            public const int ImageNotFound = 2131558405; // 0x7F0D0005
            public const int Loading = 2131558406; // 0x7F0D0006
            public const int No = 2131558407; // 0x7F0D0007
            public const int NoInternet = 2131558408; // 0x7F0D0008
            public const int NoInternetPieceCounts = 2131558409; // 0x7F0D0009
            public const int NoInternetPuzzles = 2131558410; // 0x7F0D000A
            public const int Ok = 2131558411; // 0x7F0D000B
            public const int RestartPuzzle = 2131558412; // 0x7F0D000C
            public const int Start = 2131558413; // 0x7F0D000D
            public const int Yes = 2131558414; // 0x7F0D000E
            public const int buyWithError = 2131558415; // 0x7F0D000F
            public const int buyWithError1 = 2131558416; // 0x7F0D0010
            public const int cancelText = 2131558417; // 0x7F0D0011
            public const int msgCaching = 2131558418; // 0x7F0D0012
            public const int quitCancel = 2131558419; // 0x7F0D0013
            public const int quitOkay = 2131558420; // 0x7F0D0014
            public const int quitText = 2131558421; // 0x7F0D0015
            public const int rateButtonTxt = 2131558422; // 0x7F0D0016
            public const int rateText = 2131558423; // 0x7F0D0017
            public const int userCancelled = 2131558424; // 0x7F0D0018
        }

        public partial class Style
        {
            public const int Dialog_Loading = 2131623936; // 0x7F0E0000
        }
    }
}

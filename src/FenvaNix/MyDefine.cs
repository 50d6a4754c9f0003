/*
 * Game-wide constants: the daily video allowance and reward, the tip cost, layer numbers, pipe
 * level ids and limits, the pipe tag, a rotation time and sprite names.
 * MyTools.RefreshShopAdBtnState restores WATCH_VIDEO_COUNT, and LaunchLoader passes PipeLevelId to
 * the audio manager's Play when loading completes.
 */
using UnityEngine;

namespace FenvaNix
{
    public static class MyDefine
    {
        public const int WATCH_VIDEO_COUNT = 4;//每天能看视频免费开启的次数
        public const int WATCH_VIDEO_COIN = 25;//每天能看视频奖励的核心
        public const int TIP_COST_COIN = 25;
		public const int Layer_UI = 5;
		public const int Layer_Pipe = 8;
		public const int PipeLevelId = 10001;
		public const int InitRotMapLevel = 10010;
		public const int GuideLevel = 10001;
		public const int MinMode = 1;
		public const int MaxPipeDifficulty = 5;
		public const int MinLevel = 1;
		/// <summary>
		/// The levels per difficulty that MyTools.GetSDKLevelInfo counts by.
		/// </summary>
		public const int MaxPipeLevel = 50;
		public const string Tag_Pipe = "Pipe";
		public static Color Color_White = new Color(1, 1, 1, 1);
		public const float Pipe_Rot_Time =.5f;
		public const string img_box="img_box";
		public const string pipe_img_box_tiped="img_box_prompt";
    }
}

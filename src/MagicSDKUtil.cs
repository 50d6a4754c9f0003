using UnityEngine;
using System;

/// <summary>
/// Static front to the MagicSdk singleton for ads, analytics events, level tracking and online
/// parameters, plus rules that gate interstitials, banners and the rating prompt. Each gate fetches
/// a parameter block from GetOnlineParam, pulls single {key=value} items out of it with
/// ParseUMengOnlineConfig, and compares them with PlayerInfoData's PlayTimeTrack or HasRated.
/// RateUs sets HasRated, which is what a start setting of "0" waits for.
/// </summary>
public static class MagicSDKUtil
{
    //友盟后台配置key常量
    public const string IN_APP_OPTS = "in_app_opts";
    public const string FB_EVENT_ICON_SWT = "FB_event_icon_swt";
    public const string IN_APP_AD_OPTS = "in_app_ad_opts";
    public const string IN_APP_ADJUST_OPTS = "in_app_adjust_opts";
    public const string IN_GAME_OPTS = "in_game_opts";
    public const string FREE_COIN_SWT = "free_coin_swt";
    public const string CHAN_UNLOCK = "challenge_accu_unlock";
    public const string PROP_UNLOCK = "prop_accu_unlock";
    public const string IN_GAME_URL = "in_game_url";
    public const string GUIDE_ICON_URL_HOME = "guide_icon_url_home";
    public const string GUIDE_ICON_URL_RESULT = "guide_icon_url_result";
    public const string FB_EVENT_ICON_URL = "FB_event_icon_url";
    public const string FB_FANPAGE_URL = "FB_Fanpage_url";

    /// <summary>
    /// This and the other Magic* methods forward unchanged to MagicSdk and add no checks of their
    /// own.
    /// </summary>
    public static string MagicGetOnlineParam(string str)
    {
      return  MagicSingleton<MagicSdk>.Instance.GetOnlineParam(str);
    }

    public static bool MagicHasVideo()
    {
      return  MagicSingleton<MagicSdk>.Instance.HasVideo();
    }

    public static void MagicShowVideo()
    {
      MagicSingleton<MagicSdk>.Instance.ShowVideo(); 
    }

    public static void MagicShowInterstitial()
    {
      MagicSingleton<MagicSdk>.Instance.ShowInterstitial();
    }

    public static void MagicShowBanner()
    {
      MagicSingleton<MagicSdk>.Instance.ShowBanner();
    }

    public static void MagicHideBanner()
    {
      MagicSingleton<MagicSdk>.Instance.HideBanner();  
    }

    public static void MagicOnEvent(string firstStr)
    {
      MagicSingleton<MagicSdk>.Instance.onEvent(firstStr);
    }

    public static void MagicOnEvent(string firstStr,string secondStr)
    {
      MagicSingleton<MagicSdk>.Instance.onEvent(firstStr, secondStr);
    }
    public static void MagicStartLevel(string level)
    {
      MagicSingleton<MagicSdk>.Instance.startLevel(level);
    }

    public static void MagicFinishLevel(string level)
    {
      MagicSingleton<MagicSdk>.Instance.finishLevel(level);
    }

    public static void MagicFailLevel(string level)
    {
      MagicSingleton<MagicSdk>.Instance.failLevel(level);
    }

    public static void MagicAdjustEvent(string eventStr)
    {
        MagicSingleton<MagicSdk>.Instance.AdjustEvent(eventStr);
    }
	
    /// <summary>
    /// Reads interstitial_start: "0" allows ads only after the player has rated, a number allows
    /// them once PlayTimeTrack reaches it, and an absent or non-numeric value blocks them. For
    /// example, 3 with PlayTimeTrack 2 gives false, and with 3 gives true.
    /// </summary>
    private static bool EnableShowInterstitial(string onlineParams)
    {
        string numStr = ParseUMengOnlineConfig(onlineParams, "interstitial_start");

        switch (numStr)
        {
            case "0":
                return Singleton<PlayerInfoData>.Instance.HasRated;
        }

        int num = 1;
        if (int.TryParse(numStr, out num))
        {
            Debug.LogError("++++++++++PlayerInfoData.Instance.PlayTimeTrack" + Singleton<PlayerInfoData>.Instance.PlayTimeTrack + "   " + num);
            return Singleton<PlayerInfoData>.Instance.PlayTimeTrack >= num;
        }
        else
        {
            Debug.LogError("未找到参数interstitial_start_num" + numStr);
            return false;
        }
    }

    /// <summary>
    /// curCount decides which calls show an ad: after the start gate passes, ad_interstitial picks
    /// a divisor, and the ad shows when curCount is a multiple of it.
    /// </summary>
    public static void ShowInterstitial(int curCount)
    {
        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam(IN_APP_AD_OPTS);

        if (!EnableShowInterstitial(onlineParams))
            return;

        string numStr = ParseUMengOnlineConfig(onlineParams, "ad_interstitial");

        Debug.LogError("hq++++++++++++online params is   " + onlineParams);
        int num = 2;
        // "0" never shows, and "1" shows on every call. "2", or any other or absent value, uses
        // divisor 2. "3" shows on every call about three times in four and otherwise skips. With
        // divisor 2, curCount 4 shows and 5 does not.
        switch (numStr)
        {
            case "0":
                return;
            case "1":
                num = 1;
                break;
            case "2":
                num = 2;
                break;
            case "3":
                if (UnityEngine.Random.Range(0.0f, 1.0f) <= 0.75f)
                {
                    num = 1;
                }
                else
                {
                    return;
                }
                break;
        }

        Debug.LogError("hq++++++++++ numStr is " + numStr + "cur num " + num);
        if (curCount % num == 0)
            MagicSingleton<MagicSdk>.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Same rule as EnableShowInterstitial, read from banner_start.
    /// </summary>
    private static bool EnableShowBanner(string onlineParams)
    {
        string numStr = ParseUMengOnlineConfig(onlineParams, "banner_start");

        switch (numStr)
        {
            case "0":
                return Singleton<PlayerInfoData>.Instance.HasRated;
        }

        int num = 1;
        if (int.TryParse(numStr, out num))
        {
            return Singleton<PlayerInfoData>.Instance.PlayTimeTrack >= num;
        }
        else
        {
            Debug.LogError("未找到参数banner_start_num" + numStr);
            return false;
        }
    }

    public static void GameBegin(EDifficulty difficulty, int level)
    {
    }

    public static void ShowBanner()
    {
        string onlineParams = MagicSingleton<MagicSdk>.Instance.GetOnlineParam(IN_APP_AD_OPTS);

        if (!EnableShowBanner(onlineParams))
            return;

        string str = ParseUMengOnlineConfig(onlineParams, "ad_banner");

        // An absent ad_banner leaves the banner as it is. "0" hides it, "1" shows it, other
        // numbers do nothing, and a non-numeric value makes Convert.ToInt32 throw FormatException.
        if (str == string.Empty)
                return;

        switch (System.Convert.ToInt32(str))
        {
            case 0:
                MagicSingleton<MagicSdk>.Instance.HideBanner();
                break;
            case 1:
                MagicSingleton<MagicSdk>.Instance.ShowBanner();
                break;
        }
    }

    /// <summary>
    /// True only on the exact play count named by rate_pop, so rate_pop 5 prompts when
    /// PlayTimeTrack is 5 and never before or after; 0 or an absent value disables it.
    /// </summary>
    public static bool NeedToShowRateBoard()
    {
        string str = MagicSingleton<MagicSdk>.Instance.GetOnlineParam(IN_APP_OPTS);
        string keyStr = ParseUMengOnlineConfig(str, "rate_pop");
        if (keyStr == string.Empty)
            return false;

        int popPlayTimes = System.Convert.ToInt32(keyStr);
        if (popPlayTimes != 0 && Singleton<PlayerInfoData>.Instance.PlayTimeTrack == popPlayTimes)
            return true;

        return false;
    }

    /// <summary>
    /// Reads "rate_pop_type" from IN_APP_OPTS and falls back to 2 when it is absent.
    /// </summary>
    public static int GetCurrentRateState()
    {
        string str = MagicSingleton<MagicSdk>.Instance.GetOnlineParam(IN_APP_OPTS);
        string keyStr = ParseUMengOnlineConfig(str, "rate_pop_type");
        if (keyStr == string.Empty)
            return 2;
        // A non-numeric rate_pop_type makes Convert.ToInt32 throw FormatException.
        return System.Convert.ToInt32(keyStr);
    }

    public static void RateUs()
    {
        // Rating is recorded before any store page opens; on platforms other than Android and
        // iPhone no page opens, but the flag is still set.
        Singleton<PlayerInfoData>.Instance.HasRated = true;
		if (Application.platform == RuntimePlatform.Android)
				Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID");
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
				Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID");
    }

    /// <summary>
    /// 从字符串中解析出UMeng在线参数的某一项
    /// </summary>
    /// <param name="str">U盟在线参数</param>
    /// <param name="keyStr">需要解析的参数名</param>
    /// <returns>解析出来的参数</returns>
    public static string ParseUMengOnlineConfig(string str, string keyStr)
    {
        #region 解析U盟在线参数

        // Scans the text with a small state machine for blocks like {key=value}. An empty text or
        // key skips the scan, and an absent key, or one whose block never closes, logs and returns
        // an empty string.
        if (str != string.Empty && keyStr != string.Empty)
        {
            int count = str.Length;
            string currentkey = string.Empty;
            string currentkeyvalue = string.Empty;
            bool isAfterKeySign = false;
            bool isGetKey = false;

            for (int i = 0; i < count; ++i)
            {
                // Spaces, newlines and tabs are dropped everywhere, so "{ ad_banner = 1 }" reads
                // as key ad_banner with value 1.
                bool isNormalChar = str[i] != ' ' && str[i] != '\n' && str[i] != '\t';

                #region 字符状态机

                // An opening brace starts key collection; text outside braces is ignored.
                if (str[i] == '{')
                {
                    isGetKey = true;
                }
                else if (str[i] == '}')
                {
                    isGetKey = false;
                    isAfterKeySign = false;

                    // Keys are compared only when their block closes. Searching banner_start in
                    // "{ad_banner=1}{banner_start=3}" discards ad_banner and returns "3".
                    if (string.Compare(keyStr, currentkey) == 0)
                        return currentkeyvalue;

                    currentkey = string.Empty;
                    currentkeyvalue = string.Empty;
                }
                else if (str[i] == '=' && isGetKey)
                {
                    // The '=' itself is consumed, so a further '=' inside a value is dropped:
                    // "{k=a=b}" yields "ab".
                    isAfterKeySign = true;
                }
                else if (isNormalChar && !isAfterKeySign && isGetKey)
                {
                    currentkey = currentkey + str[i];
                }
                else if (isAfterKeySign && isNormalChar)
                {
                    currentkeyvalue = currentkeyvalue + str[i];
                }

                #endregion
            }
        }

        #endregion

        Debug.Log("Maybe UMengOnlineConfigSTR is unable !");
        return string.Empty;
    }

}

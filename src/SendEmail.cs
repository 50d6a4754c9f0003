/*
 * Opens the device mail client with a prefilled feedback message whose subject carries the app
 * version, device model and operating system.
 */
using System;
using UnityEngine;

public static class SendEmail
{
    public static void SendEmailToUS()
    {
        string email = "feedback@support-desk.example"; // 客服邮箱
        string subject = MyEscapeURL("Pipe Out! (" + MyPhoneInfo() + ")"); // 郵件的主题
        string body = MyEscapeURL("Please write down your idea \r\n Thanks !"); // 郵件的正文
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private static string MyPhoneInfo()
    {
        string os = SystemInfo.operatingSystem;
        string version = Application.version; // 获取版本号
        string device = SystemInfo.deviceModel; // 获取设备型号
        return version + " ," + device + " ," + os;
    }
}

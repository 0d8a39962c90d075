/*
 * Opens the device's mail client with a mailto link. The subject holds the product name with
 * version, device model and operating system, and the body holds localized text 108001.
 */
using UnityEngine;

public static class SendEmail
{
    // 打开邮件客户端，给客服发送邮件
    public static void SendEmailToUS()
    {
        string email = "support@mail.example";
        string subject = MyEscapeURL(Application.productName + "(" + MyPhoneInfo() + ")");
        string body = MyEscapeURL(WTools.GetLanguageText(108001, new object[0]));
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        // EscapeURL form-encodes spaces as "+", and a literal "+" becomes %2B. Replacing "+"
        // afterwards therefore turns only spaces into %20, which mail clients show as spaces.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    // 版本号、设备型号、操作系统
    private static string MyPhoneInfo()
    {
        string os = SystemInfo.operatingSystem;
        string version = Application.version;
        string model = SystemInfo.deviceModel;
        // Produces text such as "1.2 ,Model ,OS".
        return version + " ," + model + " ," + os;
    }
}

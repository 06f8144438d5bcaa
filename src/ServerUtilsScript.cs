/*
 * Talks to the game's server with two POST coroutines, both keyed by the device id. The data call
 * sends first-time, language and version fields, then stores the reply's block flag and message in
 * the player data and saves it. The email call checks the reply's success flag. Each coroutine
 * turns a transport, parse or refusal failure into an error string and passes it to Finish, which
 * sends the matching analytics and raises the shared event.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's server: the data call, which may block this player, and the email call. Each ends
/// with event__serverTransactionFinished carrying whether it succeeded.
/// </summary>
public class ServerUtilsScript : Singleton<ServerUtilsScript>
{
    protected ServerUtilsScript()
    {
    }

    /// <summary>
    /// Nothing is sent until a caller runs the coroutine, for example with StartCoroutine.
    /// </summary>
    public IEnumerator UpdataDataFromServer(bool isFirstTime, string language)
    {
        float startTime = Time.time;
        WWWForm form = new WWWForm();
        form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("isFirstTime", isFirstTime ? 1 : 0);
        form.AddField("language", language);
        form.AddField("version", Application.version);
        WWW www = new WWW(AppConfigurationScript.SERVICE_DATA_URL, form);
        // Resumes once the request has finished, with or without an error.
        yield return www;

        string error = www.error;
        // A transport error skips parsing; a bad reply or a missing response element throws inside
        // the try, and the exception's message becomes the error.
        if (string.IsNullOrEmpty(error))
        {
            try
            {
                XmlElement response = ReadResponse(www.text);
                PlayerDataVO.BlockUser blockUser = Singleton<GameManager>.Instance.playerData.blockUser;
                // A missing or non-boolean blockUser node gives false, and a missing blockMessage
                // gives an empty message.
                GeneralUtilsScript.setBoolValue(response["blockUser"], out blockUser.blockUser, false);
                blockUser.blockMessage = response["blockMessage"] != null ? response["blockMessage"].InnerText : string.Empty;
                Singleton<GameManager>.Instance.SaveData();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
        Finish(true, error, Time.time - startTime);
    }

    public IEnumerator SendEmailAddressToServer(string email)
    {
        float startTime = Time.time;
        WWWForm form = new WWWForm();
        form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("email", email);
        WWW www = new WWW(AppConfigurationScript.SERVICE_EMAIL_URL, form);
        yield return www;

        string error = www.error;
        if (string.IsNullOrEmpty(error))
        {
            try
            {
                bool accepted;
                GeneralUtilsScript.setBoolValue(ReadResponse(www.text)["success"], out accepted, false);
                // null means success to Finish, so a false or missing success node becomes the
                // error "email refused".
                error = accepted ? null : "email refused";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
        Finish(false, error, Time.time - startTime);
    }

    private XmlElement ReadResponse(string text)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources named in the reply aren't fetched.
        doc.XmlResolver = null;
        doc.LoadXml(text);
        // Gives null when the root isn't named response, so the callers' indexing then throws into
        // their catch.
        return doc["response"];
    }

    private void Finish(bool dataCall, string error, float time)
    {
        bool success = string.IsNullOrEmpty(error);
        Debug.Log((dataCall ? "Server data" : "Server email") + " finished, success: " + success + (success ? "" : " (" + error + ")"));
        // dataCall picks the analytics call: the data call also reports its error text, while the
        // email call reports only success and time.
        if (dataCall)
        {
            Singleton<AnalyticsUtils>.Instance.SendServerInit(success, success ? string.Empty : error, time);
        }
        else
        {
            Singleton<AnalyticsUtils>.Instance.SendUserSentEmail(success, time);
        }
        // Both calls raise the same event, so a listener can't tell from the payload which one
        // finished.
        Singleton<EventManagerScript>.Instance.TriggerEvent("event__serverTransactionFinished", success);
    }
}

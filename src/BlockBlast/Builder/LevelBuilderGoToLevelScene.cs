/*
 * Screen where a user id and level number are typed, sent as a form POST to a level server, and on
 * a usable reply the returned level text is passed to OverRideEvents before the game scene loads.
 * The request runs as a coroutine and reports back through success and error callbacks, while a
 * blocking message stays up until one of them fires or an error is shown. The last values that led
 * to a successful load are kept in static fields and put back into the inputs when the scene
 * starts again.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using BlockBlast;

namespace BlockBlast.Builder
{
    public class LevelBuilderGoToLevelScene : MonoBehaviour
    {
        /// <summary>
        /// Static, so they outlive the scene change and refill the inputs on return.
        /// </summary>
        private static string lastuserId;
        private static string lastlevel;

        public InputField UserInputField;
        public InputField LevelInputField;

        public Text ErrorText;
        public Text BlockMessageText;

        private const string baseUrl = "https://levels.example/";


        private void Start()
        {
            UserInputField.text = lastuserId;
            LevelInputField.text = lastlevel;
        }


        /// <summary>
        /// Checks that the level text is a non-empty integer before anything is sent.
        /// </summary>
        public void GetLevelWeb()
        {
            //param
            int level;
            if (LevelInputField.text.Length > 0)
            {
                if (!int.TryParse(LevelInputField.text, out level))
                {
                    ShowError("invalid level");
                    return;
                }
            }
            else
            {
                ShowError("no level entered");
                return;
            }

            //callbackParam
            var callBack = "null";
            var callBackSuccess = new Action<string>(str =>
            {
                callBack = str;
                // The empty check comes first so reading the first character cannot throw; a reply
                // is accepted only if it starts with '1' and has at least 10 characters.
                if (string.IsNullOrEmpty(callBack) || callBack == "null" || callBack[0] != '1' || callBack.Length < 10)
                {
                    ShowError("level doesnt exist");
                    return;
                }
                HideBlockMessage();
                OverRideEvents.instance.OnPressedPlayLevelButton(level, 0, callBack, new StartGameBoostData(), -1);
                
                // Saved only after a successful reply, so failed attempts leave the earlier
                // inputs.
                lastuserId = UserInputField.text;
                lastlevel = LevelInputField.text;

                UnityEngine.SceneManagement.SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());

            });
            var callBackError = new Action(()=> {
                ShowError("error");
            });

            

            GetLevelWebR(level, UserInputField.text, callBackSuccess, callBackError);
            // The coroutine yields on SendWebRequest before any callback runs, so this message is
            // shown before either callback can hide it.
            ShowBlockMessage("working...");
        }

        /// <summary>
        /// Hides the blocking message and shows the error by activating the text's parent panel.
        /// </summary>
        public void ShowError(string txt)
        {
            HideBlockMessage();
            ErrorText.text = txt;
            ErrorText.transform.parent.gameObject.SetActive(true);
        }

        public void ShowBlockMessage(string txt)
        {
            BlockMessageText.text = txt;
            BlockMessageText.transform.parent.gameObject.SetActive(true);
        }
        public void HideBlockMessage()
        {
            BlockMessageText.transform.parent.gameObject.SetActive(false);
        }


        //web
        #region web
        void GetLevelWebR(int level, string userid, Action<string> onSucsses, Action onError)
        {
            // The level and user id go as form fields LVL and UID.
            var lvlString = level.ToString();
            var userId = userid;
            var padrao = "bbls/lvlbldrbbls/lvl_get.php";
            var url = baseUrl + padrao;
            WWWForm form = new WWWForm();
            form.AddField("LVL", lvlString);
            form.AddField("UID", userId);

            StartCoroutine(ServerCallNew(url, form, onSucsses, onError));
        }
        /// <summary>
        /// Either callback may be null; a network or HTTP error calls only the error callback,
        /// otherwise the response body is passed as text before the request is disposed.
        /// </summary>
        public IEnumerator ServerCallNew(string url, WWWForm form, Action<string> callBack = null, Action callBackError = null)
        {
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                www.chunkedTransfer = false;
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    if (callBackError != null) callBackError.Invoke();
                }
                else
                {
                    if (callBack != null) callBack.Invoke(www.downloadHandler.text);
                }
            }
        }
        #endregion
    }

}

/*
 * Drives the recommend-the-game flow across several UI pages and a social network wrapper. Run
 * opens the network chooser. Its close handler either finishes with failure or picks a
 * SocialRecommendBase, then goes straight to the post window or runs ShowAuthorizationMessage,
 * which polls an authorization service for a token and hands it to SetTokenKey.
 * SetTokenKeyFinished, the retry prompt and the repost prompts all lead back to
 * SocialPostWindowShow or to DoFinish, which raises Finished with the network and a success flag.
 * The _social field and the _authorization flag carry state between these callbacks.
 */
using System;
using System.Collections;
using UnityEngine;

public class RecommendViaSocial : MonoBehaviour
{
    #region Constants

    public const string URLDefault = "http://game.example/app";

    #endregion

    #region Fields

    /// <summary>
    /// Network wrapper chosen in SocialRecommendWindowClosed; it stays null until a network is
    /// picked, and DoFinish then reports SocialNetwork.Undefined.
    /// </summary>
    private SocialRecommendBase _social;

    /// <summary>
    /// Link that posts must contain; an empty value is replaced by URLDefault in Awake.
    /// </summary>
    public string URL;
    /// <summary>
    /// Overwritten in Awake with a sentence ending in URL, so any inspector value is lost and an
    /// unedited default post passes the URL check.
    /// </summary>
    public string DefaultText;
    public Texture ChangeAccountTexture;
    /// <summary>
    /// True while polling; cleared by a successful poll or by the user closing the authorization
    /// box.
    /// </summary>
    private bool _authorization;

    #endregion

    #region Public Events & Properties

    public event Action<SocialNetwork, bool> Finished;

    public static RecommendViaSocial Instance { get; private set; }

    #endregion

    #region MonoBehaviour Fields

    // ReSharper disable UnusedMember.Local

    private void Awake()
    {
        // Keeps the first instance; a later one destroys itself before touching Instance or URL.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        if (string.IsNullOrEmpty(URL))
        {
            URL = URLDefault;
        }
        DefaultText = "Hey, check this amazing game " + URL;
    }

    // ReSharper restore UnusedMember.Local

    #endregion

    #region Public Methods

    public void Run(int network)
    {
        SocialRecommendWindow srw = UIPage.GetUIPage<SocialRecommendWindow>();
        srw.Closed += SocialRecommendWindowClosed;
        srw.Show(network);
    }

    #endregion

    #region EventHandlers

    private void SocialRecommendWindowClosed(UIPageBase sender, object e)
    {
        // Any result other than Cancel is cast to SocialNetwork below to pick the wrapper.
        var result = (SocialRecommendWindow.ResultType) e;
        // it's cancelled
        if (SocialRecommendWindow.ResultType.Cancel == result)
        {
            DoFinish(false);
            return;
        }

        _social = SocialRecommendManager.Instance.GetSocialNetwork((SocialNetwork) result);
        // Removed again in DoFinish, but only when Finished has listeners.
        _social.SetTokenKeyFinished += SetTokenKeyFinished;

        if (!_social.IsLoggedIn())
        {
            Debug.Log("Not Logged");
            StartCoroutine(ShowAuthorizationMessage());
        }
        else
        {
            Debug.Log("Logged");
            SocialPostWindowShow();
        }
    }

    private IEnumerator ShowAuthorizationMessage()
    {
        // Waits for the wrapper's GetTokenKey coroutine to finish before the waiting box is shown.
        yield return StartCoroutine(_social.GetTokenKey());

        yield return new WaitForEndOfFrame();

        MessageBoxUIPage authorizationMessage = UIPage.GetUIPage<MessageBoxUIPage>();
        authorizationMessage.Closed += OnAuthorizationMessageClosed;
        authorizationMessage.Show("Authorization...");

        _authorization = true;
        // Polls every 5 s, and only failed or empty responses use up an attempt, so 60 failures
        // mean about 300 s of waiting plus request time before giving up.
        int attemptsLeft = 60;
        string tokenKey = string.Empty;
        while (_authorization && attemptsLeft > 0)
        {
            yield return new WaitForSeconds(5);
            // The query carries the network name and the wrapper's Guid; a non-empty response body
            // is taken as the token key.
            string url = SocialRecommendManager.Instance.BriritecAuthorizationService + "?social=" + _social.SocialName + "&guid=" + _social.Guid;
            Debug.Log(url);
            var www = new WWW(url);
            yield return www;
            Debug.Log(www.error);
            if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
            {
                attemptsLeft--;
            }
            else
            {
                _authorization = false;
                tokenKey = www.text;
            }
        }
        // Detached first so this Close can't reach OnAuthorizationMessageClosed, which would call
        // DoFinish(false).
        authorizationMessage.Closed -= OnAuthorizationMessageClosed;
        authorizationMessage.Close();

        // Outcomes: still authorizing means attempts ran out, so a retry is offered; the text
        // "failed" means the user refused; any other non-empty text is the token. If the user
        // closed the box, _authorization is false and tokenKey is empty, so no branch runs,
        // because DoFinish has already been called.
        if (_authorization)
        {
            AuthorizationFailedWindowShow();
        }
        else if (tokenKey == "failed")
        {
            MessageBoxUIPage authorizationRefusedMessage = UIPage.GetUIPage<MessageBoxUIPage>();
            authorizationRefusedMessage.Closed +=
                (s, e) => DoFinish(false);
            authorizationRefusedMessage.Show("You have refused Authorization");
        }
        else if (!string.IsNullOrEmpty(tokenKey))
        {
            // The outcome arrives through SetTokenKeyFinished, subscribed in
            // SocialRecommendWindowClosed.
            StartCoroutine(_social.SetTokenKey(tokenKey));
        }
    }

    private void OnAuthorizationMessageClosed(UIPageBase s, object a)
    {
        // Stops the polling loop at its next check and ends the flow with failure.
        _authorization = false;
        DoFinish(false);
    }

    private void SetTokenKeyFinished(bool success)
    {
        UIPage.GetUIPage<MessageBoxUIPage>().Close();

        if (success)
        {
            SocialPostWindowShow();
        }
        else
        {
            AuthorizationFailedWindowShow();
        }
    }

    private void AuthorizationFailedWindowShow()
    {
        YesNoUIPage authorizationFailedMessage = UIPage.GetUIPage<YesNoUIPage>();
        authorizationFailedMessage.Closed += AuthorizationFailedWindowClosed;
        authorizationFailedMessage.Show("Authorization failed. Possibly timeout exception. Do you want to retry Authorization?",
                                        "Retry", "Cancel");
    }

    private void AuthorizationFailedWindowClosed(UIPageBase sender, object args)
    {
        // Yes re-runs the whole authorization, including GetTokenKey; any other answer finishes
        // with failure.
        if ((int) args == (int) YesNoUIPage.Results.Yes)
        {
            StartCoroutine(ShowAuthorizationMessage());
        }
        else
        {
            DoFinish(false);
        }
    }

    private void SocialPostWindowShow()
    {
        SocialPostWindow postWindow = UIPage.GetUIPage<SocialPostWindow>();
        postWindow.Closed += SocialPostWindowClosed;
        postWindow.Show(_social, "Post", "Cancel", DefaultText);
    }

    private void SocialPostWindowClosed(UIPageBase sender, object e)
    {
        var result = (SocialPostWindow.SocialPostResult) e;
        switch (result.Result)
        {
            case SocialPostWindow.Results.Cancel:
                DoFinish(false);
                break;
            case SocialPostWindow.Results.ChangeAccount:
            {
                // Re-runs authorization without checking IsLoggedIn first.
                Debug.Log("ChangeAccount");
                    StartCoroutine(ShowAuthorizationMessage());

            }
            break;
            case SocialPostWindow.Results.Post:
            {
                // The message must carry the game link (URL, the default one when none is set).
                StartCoroutine(result.Message.Contains(URL)
                    ? _social.Post(result.Message, PostHandler)
                    : ShowWrongURLMessage());
            }
            break;
        }
    }

    private IEnumerator ShowWrongURLMessage()
    {
        yield return new WaitForEndOfFrame();

        ShowMessage("Your Post doesn't contain URL to our game. Do you want to edit and repost it?");
    }

    private IEnumerator ShowRefusedPostMessage()
    {
        yield return new WaitForEndOfFrame();

        ShowMessage(string.Format("Your post was refused by {0} or you haven't allowed posting. Do you want to edit and try to repost it?", _social.SocialName));
    }

    /// <summary>
    /// Shared repost prompt for the missing-URL and refused-post cases; both answers go through
    /// WrongURLClosed.
    /// </summary>
    private void ShowMessage(string message)
    {
        YesNoUIPage wrongMessage = UIPage.GetUIPage<YesNoUIPage>();
        wrongMessage.Closed += WrongURLClosed;
        wrongMessage.Show(message, "Repost", "Cancel");
    }

    private void WrongURLClosed(UIPageBase sender, object arg)
    {
        if ((int) arg == (int) YesNoUIPage.Results.Yes)
        {
            SocialPostWindowShow();
        }
        else
        {
            DoFinish(false);
        }
    }

    /// <summary>
    /// Callback given to _social.Post: success ends the flow, and failure offers a repost.
    /// </summary>
    private void PostHandler(bool success)
    {
        if (success)
        {
            DoFinish(true);
        }
        else
        {
            StartCoroutine(ShowRefusedPostMessage());
        }
    }

    /// <summary>
    /// Finished gets Undefined when no network was chosen, e.g. after Cancel in the chooser. With
    /// no Finished subscribers nothing is raised and SetTokenKeyFinished stays attached.
    /// </summary>
    private void DoFinish(bool succedded)
    {
        if (Finished != null)
        {
            Finished(null == _social ? SocialNetwork.Undefined : _social.SocialNetwork, succedded);
            if (null != _social)
            {
                _social.SetTokenKeyFinished -= SetTokenKeyFinished;
            }
        }
    }

    #endregion
}

/*
 * Runs a single UI controller that sequences the main menu, credits, exit and pause overlays
 * through DOTween animations. The menu fade and the game fade work together: MainMenuIn and
 * MainMenuOut toggle the pause button and call GameFade, which restarts one coroutine. That
 * coroutine mirrors the fading CanvasGroup onto the shadow polygons frame by frame and switches
 * the trail emission and the game object at the end. Score text is updated immediately, and its
 * colour tween is scheduled a moment later.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    [SerializeField] DOTweenAnimation _MainMenu;
    [SerializeField] DOTweenAnimation _ScoreAnim;
    [SerializeField] Text _ScoreTxt;
    [SerializeField] Text _MaxScoreTxt;
    [SerializeField] Text _LastScoreTxt;
    [SerializeField] SFPolygon[] _GameSFPolygons;
    [SerializeField] CanvasGroup _GameGroup;
    [SerializeField] ParticleSystem _TrailPS;
    [SerializeField] GameObject _GameGo;
    [SerializeField] Color _ScoreTxtColor;
    [SerializeField] Button _MyPauseButton;
    [SerializeField] Image _MyPauseButtonImage;
    [SerializeField] Image _SlowFadeImage;
    [SerializeField] Button _BtnPause;
    [SerializeField] Button _BtnUnpause;
    [SerializeField] CanvasGroup _PauseElements;
    [SerializeField] DOTweenAnimation _CreditsAnim;

    [SerializeField] DOTweenAnimation _ExitScreenAnim;

    Coroutine _GameFadeCo;

    /// <summary>
    /// A later duplicate destroys its own GameObject, so Instance keeps the first manager.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        _MainMenu.gameObject.SetActive(true);
        GameFade(false, 0);
    }
    public void MainMenuIn()
    {
        _MainMenu.DORestartById("in");
        DespawnPauseButton();
        GameFade(false, 0.5f);
    }
    public void MainMenuOut()
    {
        _GameGo.SetActive(true);
        SpawnPauseButton();
        _MainMenu.DORestartById("out");
        GameFade(true, 0.5f);
    }
    public void UpdateScoreTxt(int value)
    {
        // Cancelling first leaves only one pending colour tween when scores change quickly, so the
        // colour change starts 0.085 seconds after the latest update.
        CancelInvoke("scoretxttowhite");
        _ScoreTxt.text = value.ToString();
        _ScoreAnim.DORestart();
        Invoke( "scoretxttowhite", 0.085f);
    }
    public void scoretxttowhite()
    {
        _ScoreTxt.DOColor(_ScoreTxtColor, 0.2f);
    }
    public void UpdateMaxScoreText(int value)
    {
        _MaxScoreTxt.text = value.ToString();
    }
    public void UpdateLastScoreText(int value)
    {
        _LastScoreTxt.text = value.ToString();
    }
    public void GameFade(bool inout, float time)
    {
        // Stopping the previous coroutine keeps two loops from writing polygon opacity at the same
        // time.
        if (_GameFadeCo != null)
        {
            StopCoroutine(_GameFadeCo);
        }
        _GameFadeCo = StartCoroutine(GAMEFADE_CO(inout, time));
    }
    public void SpawnPauseButton()
    {
        _MyPauseButtonImage.DOFade(1, 0.5f);
        _MyPauseButton.interactable = true;
    }
    public void DespawnPauseButton()
    {
        _MyPauseButton.interactable = false;
        _MyPauseButtonImage.DOFade(0, 0.5f);
    }
    /// <summary>
    /// While the group alpha moves, polygon opacity tracks half of it, so an alpha of 0.6 gives
    /// 0.3. The loop gives up after 120 frames even if the tween has not finished, and then sets
    /// the final values.
    /// </summary>
    IEnumerator GAMEFADE_CO(bool inout, float time)
    {
        int tries = 0;
        if (inout)
        {
            _GameGroup.DOFade(1, time);
            while (_GameGroup.alpha < 1 && tries < 120)
            {
                for (int i = 0; i < _GameSFPolygons.Length; i++)
                {
                    _GameSFPolygons[i].opacity = _GameGroup.alpha / 2;
                }
                tries++;
                yield return null;
            }
            for (int i = 0; i < _GameSFPolygons.Length; i++)
            {
                // A fade-in ends at GameManager's shadow value instead of the tracked half alpha.
                _GameSFPolygons[i].opacity = GameManager.Instance.GameShadowValue;
            }
            var em = _TrailPS.emission;
            em.enabled = true;
        }
        else
        {
            _GameGroup.DOFade(0, time);
            while (_GameGroup.alpha > 0 && tries < 120)
            {
                for (int i = 0; i < _GameSFPolygons.Length; i++)
                {
                    _GameSFPolygons[i].opacity = _GameGroup.alpha / 2;
                }
                tries++;
                yield return null;
            }
            for (int i = 0; i < _GameSFPolygons.Length; i++)
            {
                _GameSFPolygons[i].opacity = 0;
            }
            var em = _TrailPS.emission;
            em.enabled = false;
            _GameGo.SetActive(false);
        }
    }
    #region Slowmotion Things
    public void StartSlowFade()
    {
        _SlowFadeImage.DOFade(0.6f, 0.2f);
    }
    public void EndSlowFade()
    {
        // Killing the running tween stops an unfinished fade-in from overriding this fade-out.
        _SlowFadeImage.DOKill();
        _SlowFadeImage.DOFade(0, 0.2f);
    }
    public void ShowPauseElements()
    {
        _BtnPause.interactable = false;
        _BtnPause.gameObject.SetActive(false);
        _BtnUnpause.interactable = true;
        _BtnUnpause.gameObject.SetActive(true);
        CancelInvoke(nameof(DisablePauseElements));
        _PauseElements.DOKill();
        _PauseElements.gameObject.SetActive(true);
        // SetUpdate(true) runs this fade on unscaled time, so it still plays when Time.timeScale
        // is zero.
        _PauseElements.DOFade(1, 0.3f).SetUpdate(true);
        _PauseElements.interactable = true;
    }
    public void HidePauseElements()
    {
        _BtnUnpause.interactable = false;
        _BtnUnpause.gameObject.SetActive(false);
        _BtnPause.interactable = true;
        _BtnPause.gameObject.SetActive(true);
        _PauseElements.DOKill();
        _PauseElements.interactable = false;
        _PauseElements.DOFade(0, 0.5f);
        // Cancelling first prevents an earlier pending disable from firing, and ShowPauseElements
        // cancels it too, so a quick show after a hide keeps the panel active.
        CancelInvoke(nameof(DisablePauseElements));
        Invoke(nameof(DisablePauseElements), 0.15f);

    }
    void DisablePauseElements()
    {
        _PauseElements.gameObject.SetActive(false);
    }

    #endregion

    public void ShowCredits()
    {
        _CreditsAnim.gameObject.SetActive(true);
        _CreditsAnim.DORestartById("in");
    }
    public void HideCredits()
    {
        // The exit animation is only played; the credits object is not deactivated here.
        _CreditsAnim.DORestartById("out");
    }


    public void ShowExit()
    {
        _ExitScreenAnim.gameObject.SetActive(true);
        _ExitScreenAnim.DORestartById("in");
    }
    public void HideExit()
    {
        _ExitScreenAnim.DORestartById("out");
    }
}

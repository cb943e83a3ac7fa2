/*
 * Result screen that runs as a small state machine. Show stores the outcome and enters Showing,
 * which uses one of two presentations. When ABTest.IsPositiveDeath is on, panel B shows the gauge,
 * score and crystals and reveals the UI after 0.5 s. Otherwise panel A plays a success or fail
 * animation, and Update waits for it to finish. Both paths then go to Continue, which shows the
 * continue panel when a failed run may continue, or to Idle, which shows the buttons in the map
 * variants. Button presses reach the owner through the four callback properties.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResultControl : MonoBehaviour
{
    /// <summary>
    /// Showing is 0, so it is also the state before the first Show call.
    /// </summary>
    enum State
    {
        Showing = 0,
        Continue,
        Idle,
    }

    [SerializeField]
    private ContinuePanel m_ContinuePanel;

    [SerializeField]
    private GameObject m_PanelA;

    [SerializeField]
    private GameObject m_PanelB;

    [SerializeField]
    private GameObject m_Ui;

    [SerializeField]
    private GameObject m_TxtSuccess;

    [SerializeField]
    private GameObject m_TxtFailure;

    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private GameObject m_Buttons;

    [SerializeField]
    private Button m_NextButton;

    [SerializeField]
    private ProgressGauge m_ProgressGauge;

    [SerializeField]
    private Text m_ProgressText;

    [SerializeField]
    private Text m_ScoreText;

    [SerializeField]
    private Text m_CrystalText;

    private State m_State;

    private bool m_bPlaying;

    private bool m_bCleared;
    private bool m_bShowContinue;
    private bool m_bNext;

    private Action m_OnClickContinue;
    private Action m_OnClickMap;
    private Action m_OnClickNext;
    private Action m_OnClickRetry;

    private int m_Level;
    private int m_Progress;
    private int m_ProgressMax;
    private string m_MaterialType;
    private int m_Score;
    private int m_CrystalNum;

    public Action onClickContinue
    {
        set
        {
            m_OnClickContinue = value;
        }
        get
        {
            return m_OnClickContinue;
        }
    }

    public Action onClickMap
    {
        set
        {
            m_OnClickMap = value;
        }
        get
        {
            return m_OnClickMap;
        }
    }

    public Action onClickNext
    {
        set
        {
            m_OnClickNext = value;
        }
        get
        {
            return m_OnClickNext;
        }
    }

    public Action onClickRetry
    {
        set
        {
            m_OnClickRetry = value;
        }
        get
        {
            return m_OnClickRetry;
        }
    }

    void Awake()
    {
        m_Ui.SetActive(false);
        m_TxtSuccess.SetActive(false);
        m_TxtFailure.SetActive(false);
        m_Buttons.SetActive(false);
        m_ProgressText.text = string.Empty;

        // The lambda reads m_OnClickContinue when the button is clicked, so a callback assigned
        // after Awake is still used.
        m_ContinuePanel.onClickContinue = () =>
        {
            if (m_OnClickContinue != null)
            {
                m_OnClickContinue();
            }
        };
    }

    private void ChangeState(State state)
    {
        m_State = state;

        switch (state)
        {
            case State.Showing:
                {
                    m_Ui.SetActive(false);
                    m_Buttons.SetActive(false);
                    m_ContinuePanel.Hide();
                    // IsPlaying reports true from here until the result is revealed.
                    m_bPlaying = true;
                    m_ProgressText.text = string.Empty;
                    m_ScoreText.text = string.Empty;

                    if (ABTest.IsPositiveDeath())
                    {
                        m_PanelA.SetActive(false);
                        m_PanelB.SetActive(true);

                        m_ProgressGauge.Setup(m_Level, m_MaterialType);
                        m_ProgressGauge.Progress(m_Progress, m_ProgressMax);
                        m_ScoreText.text = string.Empty + m_Score;
                        m_CrystalText.text = string.Empty + m_CrystalNum;

                        DOVirtual.DelayedCall(0.5f, () =>
                        {
                            // Half a step is added before dividing: progress 3 of 10 shows 35%, 9
                            // of 10 shows 95%, and anything at or above the maximum shows 100%.
                            m_ProgressText.text = string.Format("{0:0}% COMPLETED", Mathf.Clamp01((m_Progress + 0.5f) / m_ProgressMax) * 100);
                            m_bPlaying = false;
                            m_Ui.SetActive(true);

                            // The continue offer appears only for a failed run where continuing is
                            // allowed.
                            if (!m_bCleared && m_bShowContinue)
                            {
                                ChangeState(State.Continue);
                            }
                            else
                            {
                                ChangeState(State.Idle);
                            }
                        });
                    }
                    else
                    {
                        m_PanelA.SetActive(true);
                        m_PanelB.SetActive(false);

                        // Panel A only sets the animator trigger; Update detects when the clip
                        // ends and moves on.
                        if (m_bCleared)
                        {
                            m_Animator.SetTrigger("success");
                        }
                        else
                        {
                            m_Animator.SetTrigger("fail");
                        }
                    }

                    break;
                }

            case State.Continue:
                {
                    m_ContinuePanel.Show();
                    break;
                }

            case State.Idle:
                {
                    // Without a map variant no buttons appear; OnBgClick advances instead.
                    if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
                    {
                        m_Buttons.SetActive(true);
                        m_NextButton.gameObject.SetActive(m_bNext);
                    }
                    break;
                }
        }
    }

    private void Update()
    {
        switch (m_State)
        {
            case State.Showing:
                {
                    if (!ABTest.IsPositiveDeath())
                    {
                        AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);

                        // Waits until the animator has left its Idle state and has played its
                        // current state through at least once.
                        if (!info.IsName("Idle") && info.normalizedTime >= 1)
                        {
                            m_bPlaying = false;
                            m_Ui.SetActive(true);

                            if (!m_bCleared && m_bShowContinue)
                            {
                                ChangeState(State.Continue);
                            }
                            else
                            {
                                ChangeState(State.Idle);
                            }
                        }
                    }

                    break;
                }

            case State.Continue:
                {
                    // Continue ends when the continue panel is no longer showing, by whatever path
                    // it was hidden.
                    if (!m_ContinuePanel.IsShowing())
                    {
                        ChangeState(State.Idle);
                    }

                    break;
                }
        }
    }

    public bool IsPlaying()
    {
        return m_bPlaying;
    }

    /// <summary>
    /// Every field is stored before ChangeState, because Showing reads them immediately.
    /// </summary>
    public void Show(bool bCleared, bool bShowContinue, bool bNext, int level, int progress, int progressMax, string materialType, int score, int crystalNum)
    {
        m_bCleared = bCleared;
        m_bShowContinue = bShowContinue;
        m_bNext = bNext;
        m_Level = level;
        m_Progress = progress;
        m_ProgressMax = progressMax;
        m_MaterialType = materialType;
        m_Score = score;
        m_CrystalNum = crystalNum;

        ChangeState(State.Showing);
    }

    public void OnNextClick()
    {
        if (m_OnClickNext != null)
            m_OnClickNext();
    }

    public void OnBgClick()
    {
        // A background tap advances only when no map variant is active; in the map variants the
        // buttons handle navigation.
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled()) return;

        if (m_OnClickNext != null)
            m_OnClickNext();
    }

    public void OnRetryClick()
    {
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            if (m_OnClickRetry != null)
                m_OnClickRetry();
        }
    }

    public void OnMapClick()
    {
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            if (m_OnClickMap != null)
                m_OnClickMap();
        }
    }
}

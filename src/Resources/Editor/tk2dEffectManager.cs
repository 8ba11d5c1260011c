/*
 * Fades a full-screen sliced sprite by stepping its alpha each frame. FadeOutShow starts from
 * transparent and raises alpha to 1, while FadeInShow starts from opaque black and lowers alpha to
 * 0. Update advances the fades only while SystemEngine reports neither stop flag. Callers poll the
 * Get and is methods to learn whether a fade is pending or under way.
 */
using UnityEngine;

public class tk2dEffectManager : MonoBehaviour
{
    public GameObject FadeObj;
    public tk2dSlicedSprite FadeSprite;

    Color fadeColor;

    private bool f_isFadeIn;
    private bool f_isFadeOut;
    private bool f_FadeIn;
    private bool f_FadeOut;
    private bool f_FadeInOut;

    private float FadeInSpeed = 0.5f;
    private float FadeOutSpeed = 0.5f;

    void Start()
    {

        if (FadeObj)
        {
            FadeSprite = FadeObj.GetComponent("tk2dSlicedSprite") as tk2dSlicedSprite;
            // The object stays hidden until a show call; FadeSprite is filled only here, so
            // FadeObj must carry a tk2dSlicedSprite.
            FadeObj.active = false;
            f_FadeOut = false;
            f_FadeIn = false;
        }
    }

    public void FadeOutShow()
    {
        if(FadeObj)
        {
            // Activates FadeObj and all its children; it stays active after the fade ends.
            FadeObj.SetActiveRecursively(true);
            f_FadeOut = true;
            FadeSprite.color = Color.clear;
            fadeColor = Color.clear;
        }
    }

    public void FadeInShow()
    {
        if (FadeObj)
        {
            FadeObj.SetActiveRecursively(true);
            f_FadeIn = true;
            FadeSprite.color = Color.black;
            fadeColor = Color.black;
        }
    }

    public void SetFadeInSpeed(float speed)
    {
        // Clamps to 0..1, so 1.5 becomes 1.0 and -0.2 becomes 0; a speed of 0 stalls the fade
        // because alpha never changes.
        if(speed > 1.0f)
        {
            speed = 1.0f;
        }
        else
        if(speed < 0.0f)
        {
            speed = 0.0f;
        }
        FadeInSpeed = speed;
    }

    public void SetFadeOutSpeed(float speed)
    {
        if (speed > 1.0f)
        {
            speed = 1.0f;
        }
        else
            if (speed < 0.0f)
            {
                speed = 0.0f;
            }
        FadeOutSpeed = speed;
    }
    // Update is called once per frame
    void Update()
    {
        if (!SystemEngine.Instance.isSystemStop && !SystemEngine.Instance.isStop)
        {
            FadeShow();
        }
    }

    private void FadeShow()
    {
        if (f_FadeIn)
        {
            fadeColor = FadeSprite.color;
            // Each step is deltaTime times speed: at speed 0.5 with 0.02 s frames, alpha falls
            // 0.01 per frame, about 2 s from 1 to 0. A step can overshoot below zero; the next
            // frame then writes 0 and ends the fade.
            if ((fadeColor.a > 0.0f))
            {
                fadeColor.a -= Time.deltaTime * FadeInSpeed;
                f_isFadeIn = true;
            }
            else
            {
                fadeColor.a = 0.0f;
                f_FadeIn = false;
                f_isFadeIn = false;
            }

            FadeSprite.color = fadeColor;
        }

        if (f_FadeOut)
        {
            fadeColor = FadeSprite.color;
            if ((fadeColor.a < 1.0f))
            {
                fadeColor.a += Time.deltaTime * FadeOutSpeed;
                f_isFadeOut = true;
            }
            else
            {
                fadeColor.a = 1.0f;
                f_FadeOut = false;
                f_isFadeOut = false;
            }

            FadeSprite.color = fadeColor;
        }
    }

    public bool GetFadeInFlag()
    {
        return f_FadeIn;
    }

    public bool GetFadeOutFlag()
    {
        return f_FadeOut;
    }

    /// <summary>
    /// True only once a frame has stepped the fade, while GetFadeInFlag is true from the show call
    /// on.
    /// </summary>
    public bool isFadeInEvent()
    {
        return f_isFadeIn;
    }

    public bool isFadeOutEvent()
    {
        return f_isFadeOut;
    }
}

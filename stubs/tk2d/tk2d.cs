// Stand-in for 2D Toolkit (tk2d), with only what the scripts call: sprites and their collections, animated sprites
// and the sprite animator (clips by name with a length), the text mesh (Commit makes the text what the screen
// shows) and the button (its events, from the touches the host makes). Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public string[] spriteNames = new string[0];
    public int GetSpriteIdByName(string name) { return Array.IndexOf(spriteNames, name); }
}

public class tk2dSpriteCollection : MonoBehaviour { }

// A sprite: a colour and a sprite id in its collection; its Renderer stands beside it.
public class tk2dSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection;
    public Color color = Color.white;
    public int spriteId;
    public int GetSpriteIdByName(string name) { return Collection == null ? -1 : Collection.GetSpriteIdByName(name); }
}

public class tk2dSlicedSprite : MonoBehaviour
{
    public Color color = Color.white;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float length;
    public bool loop;
}

// Plays one clip at a time: a looping clip until the next Play, another for its length; Play of the clip that is
// playing goes on with it.
public class tk2dClipPlayer
{
    tk2dSpriteAnimationClip current;
    float startTime;
    bool playing;

    public void Play(tk2dSpriteAnimationClip[] clips, string name)
    {
        if (playing && IsPlaying(name)) return;
        current = Array.Find(clips ?? new tk2dSpriteAnimationClip[0], c => c.name == name);
        playing = current != null;
        startTime = Time.time;
    }
    public bool IsPlaying(string name)
    {
        return playing && current.name == name && (current.loop || Time.time - startTime < current.length);
    }
    public void Stop() { playing = false; }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public tk2dSpriteAnimationClip[] clips;
    readonly tk2dClipPlayer player = new tk2dClipPlayer();
    public void Play(string name) { player.Play(clips, name); }
    public bool IsPlaying(string name) { return player.IsPlaying(name); }
    public void Stop() { player.Stop(); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips;
    readonly tk2dClipPlayer player = new tk2dClipPlayer();
    public void Play(string name) { player.Play(clips, name); }
    public bool IsPlaying(string name) { return player.IsPlaying(name); }
    public void Stop() { player.Stop(); }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Color color2 = Color.white;
    // What the screen shows: the text as of the last Commit.
    public string CommittedText { get; private set; }
    public void Commit() { CommittedText = text; }
}

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;
    public event ButtonHandlerDelegate ButtonAutoFireEvent;
    bool held;

    // The touch screen: a finger comes down on the button, and leaves it (pressed, then up: the button is up after).
    public void TouchDown()
    {
        if (held || !gameObject.active) return;
        held = true;
        if (ButtonDownEvent != null) ButtonDownEvent(this);
    }
    public void TouchUp()
    {
        if (!held) return;
        held = false;
        if (ButtonPressedEvent != null) ButtonPressedEvent(this);
        if (ButtonUpEvent != null) ButtonUpEvent(this);
    }

    void Update()
    {
        if (held && ButtonAutoFireEvent != null) ButtonAutoFireEvent(this);
    }
}

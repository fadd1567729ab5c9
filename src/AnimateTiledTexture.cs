using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Animates a sprite sheet by moving the "_MainTex" offset and scale. Named frame sequences come
/// from Animations entries written as "name: sequence".
/// </summary>
public class AnimateTiledTexture : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;
    public int rowNumber = 0;
    public int colNumber = 0;
    public int totalCells = 4;
    public int fps = 10;
    public PlayMode startupOption = PlayMode.PlayAndLoop;
    public string startupAnimation;

    /// <summary>
    /// PlayAndLoop is Play | Loop. ScriptControlled is tested with ==, so it counts as script
    /// control only when no other bit is set.
    /// </summary>
    [Flags]
    public enum PlayMode
    {
        Stopped = 0,
        Play = 1,
        Loop = 2,
        PlayAndLoop = 3,
        ScriptControlled = 4
    };

    private PlayMode currentPlayMode = PlayMode.Stopped;
    private List<int> currentAnimation;
    private float startTime;
    public bool affectAll;
    public bool isDone;

    public List<string> Animations;

    public Dictionary<string, List<int>> ParsedAnimations
    {
        get; private set;
    }

    // Only cache the NAME: SEQ because more than likely the sequence will be repeated.
    private static Dictionary<string, KeyValuePair<string, List<int>>> ParseCache 
        = new Dictionary<string, KeyValuePair<string, List<int>>>();

    /// <summary>
    /// The lazy name group stops at the first colon, so "Walk : 0-3" gives name "Walk" and sequence
    /// "0-3".
    /// </summary>
    private static Regex rxNameToSequence = new Regex(@"(?<name>.+?)\s*:\s*(?<seq>.+)");
    /// <summary>
    /// "2x 0-3" gives 0,1,2,3,0,1,2,3 and "5" gives just 5. The match is not anchored, so text
    /// around a valid section is ignored.
    /// </summary>
    private static Regex rxSection = new Regex(@"((?<repeats>[0-9]+)x)?\s*(?<start>[0-9]+)(-(?<end>[0-9]+))?");

    private int currentFrame;

    public int CurrentFrame
    {
        get { return currentFrame; }
        private set
        {
            if (value == currentFrame) return;

            var prev = currentFrame;
            currentFrame = value;

            if (AnimationFrameChanged != null)
                AnimationFrameChanged(prev, value);
        }
    }

    /// <summary>
    /// This writes the field directly, so AnimationFrameChanged is not raised.
    /// </summary>
    public void SetCurrentFrame(int frame) {
        currentFrame = frame;
    }

    public int CurrentSequenceLength
    {
        // With no named sequence, frames run 0 to totalCells-1 straight through the sheet.
        get { return currentAnimation != null ? currentAnimation.Count : totalCells; }
    }

    public event Action<int, int> AnimationFrameChanged;
    public event Action AnimationFinished;
    public event Action AnimationLooped;

    private void SetPlayMode(PlayMode playMode)
    {
        currentPlayMode = playMode;
        startTime = Time.timeSinceLevelLoad;
    }
    // Use this for initialization
    private void Start()
    {
        // If script control was set before Start, ParsedAnimations stays null.
        if (currentPlayMode == PlayMode.ScriptControlled)
            return;

        ParseAnimations();

        // If we don't have a startup animation specified, try loading and using
        // the first animation from the specified animations.
        if (String.IsNullOrEmpty(startupAnimation) && ParsedAnimations.Count > 0)
            startupAnimation = ParsedAnimations.First().Key;

        PlayAnim(startupAnimation, startupOption);
    }

    public void PlayAnim(string animName, PlayMode mode = PlayMode.PlayAndLoop)
    {
        // Names are lowercased here and when parsed, so lookups ignore case.
        animName = animName != null ? animName.ToLowerInvariant() : null;
        
        if (String.IsNullOrEmpty(animName))
        {
            currentAnimation = null;
        }
        else if (!ParsedAnimations.TryGetValue(animName, out currentAnimation))
        {
            Debug.LogError("Unknown animation '" + animName + "'");
        }
        
        currentPlayMode = mode;
        startTime = Time.timeSinceLevelLoad;
        // This shows the first frame now rather than on the next Update.
        Update();
    }

    public void ParseAnimations()
    {
        ParsedAnimations = new Dictionary<string, List<int>>();

        foreach (var anim in Animations)
        {
            KeyValuePair<string, List<int>> cachedValue;

            // The cache is static and keyed by the raw string, so instances with the same entry
            // share one List.
            if (ParseCache.TryGetValue(anim, out cachedValue))
            {
                ParsedAnimations[cachedValue.Key] = cachedValue.Value;
                continue;
            }

            var result = rxNameToSequence.Match(anim);

            if (!result.Success)
            {
                Debug.LogError("Could not parse animation: '" + anim + "'.  Expected a string in the form: \"name: sequence\"");
                continue;
            }

            var seqName = result.Groups["name"].Value.ToLowerInvariant().Trim();
            var seqbody = result.Groups["seq"].Value.Trim();
            var seqPieces = seqbody.Split(',');
            var validatedSequence = new List<int>();

            foreach (var section in seqPieces)
            {
                result = rxSection.Match(section.Trim());

                if (!result.Success)
                {
                    Debug.LogError("Could not parse section: '" + section + "'.  " + "Expected a string in one of the following forms: \"#x #-#\", \"#x #\", \"#-#\", \"#\"");
                    // A bad section is skipped and the rest of the sequence is kept, so a sequence
                    // can end up empty.
                    continue;
                }

                var repeatCount = 1;

                if (result.Groups["repeats"].Success)
                {
                    repeatCount = Int32.Parse(result.Groups["repeats"].Value);
                }

                int start = Int32.Parse(result.Groups["start"].Value);
                int end = start;

                if (result.Groups["end"].Success)
                {
                    end = Int32.Parse(result.Groups["end"].Value);
                }

                for (int iRepeat = 0; iRepeat < repeatCount; ++iRepeat)
                {
                    // When end is less than start, the range adds nothing.
                    for (int i = start; i <= end; ++i)
                    {
                        validatedSequence.Add(i);
                    }
                }
            }

            ParsedAnimations[seqName] = validatedSequence;
            ParseCache[anim] = new KeyValuePair<string, List<int>>(seqName, validatedSequence);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if(currentPlayMode == PlayMode.ScriptControlled)//if playmode is scripted
        {
            // Under script control the frame comes from SetCurrentFrame. An fps of 0 means no
            // timing.
            SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, 0);//set the sprite to the right UV's
            return;
        }
        else
        {
            if((currentPlayMode & PlayMode.Play) != 0)//if we are currently playing
            {
                int sequenceLength = currentAnimation != null ? 
                    currentAnimation.Count : totalCells;

                // A sequence with no frames shows nothing new.
                if (sequenceLength > 0)
                    SetSpriteAnimation(colCount, rowCount, 
                        rowNumber, colNumber, 
                        sequenceLength, fps);//animate at the specified playmode
            }
        }
        // Only a non-looping sequence that reaches its end sets Stopped, which makes isDone true.
        if (currentPlayMode == PlayMode.Stopped)
        {
            isDone = true;//we are done.  Hooray!
        }
        else {
            isDone = false;//nope, not done.
        }
    }

    //Here is a private function that animates a sprite in a grid.
    //The first parameter is the number of columns in the tile sheet
    //The second parameter is the number of rows in the tile sheet
    //The third parameter is the row that the sprite appears on
    //The fourth parameter is the column that the sprite appears on
    //The fifth parameter is the total number of cells that are part of the animation
    //The sixth parameter is the frames per second
    private void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {
        if (currentPlayMode != PlayMode.ScriptControlled)
        {
            float running = Time.timeSinceLevelLoad - startTime;
            // For example, 1.25 s at 10 fps gives frame 12.
            int framesElapsed = (int)(running * fps);

            // Past the end of the sequence: either loop back or stop on the last frame.
            if (framesElapsed >= totalCells)
            {
                if ((currentPlayMode & PlayMode.Loop) != 0)
                {
                    if (AnimationLooped != null) AnimationLooped();

                    framesElapsed = framesElapsed % totalCells;
                    // This moves the start forward one full cycle (4 cells at 10 fps is 0.4 s), so
                    // the elapsed time restarts near zero. The modulo covers any extra skipped
                    // cycles.
                    startTime += (float)totalCells / fps;
                }
                else
                {
                    currentPlayMode = PlayMode.Stopped;

                    if (AnimationFinished != null) AnimationFinished();
                    // The animation holds on the last frame.
                    framesElapsed = totalCells - 1;
                }
            }

            // This maps the position in the sequence to a cell on the sheet.
            CurrentFrame = currentAnimation != null ? currentAnimation[framesElapsed] : framesElapsed;
        }
        
        //tile sizes based on tile sheet scale
        Vector2 size = new Vector2(1.0f / colCount, 1.0f / rowCount);
        
        //splits up the rows and columns for Vector manipulation
        int u = currentFrame % colCount;//the column the frame is in,
        // For example, frame 5 on a 4-column sheet is column 1, row 1.
        int v = currentFrame / colCount;// and the row it is in.
        
        //calculate offset multiplied by which region on the tilesheet it is in.
        float offsetX = (u + colNumber) * size.x;
        // UV origin is bottom-left, so row 0 is the top. With 4 rows, row 0 has offset 0.75 and
        // row 1 has offset 0.5.
        float offsetY = (1.0f - size.y) - (v + rowNumber) * size.y;//offsets the way we are on the y.
        Vector2 offset = new Vector2(offsetX, offsetY);
        
        if (affectAll)//start sprite animation
        {
            // sharedMaterial changes every renderer using this material. renderer.material gives
            // this object its own instance.
            renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
            renderer.sharedMaterial.SetTextureScale("_MainTex", size);
        }
        else
        {
            renderer.material.SetTextureOffset("_MainTex", offset);
            renderer.material.SetTextureScale("_MainTex", size);
        }
    }

    private void OnDestroy()
    {
        if (renderer != null)
        {
            // On destroy the texture offset is put back.
            var mat = affectAll ? renderer.sharedMaterial : renderer.materials[0];

            mat.SetTextureOffset("_MainTex", Vector2.zero);
            mat.SetTextureScale("_MainTex", new Vector2(1f / colCount, 1f / rowCount));
        }
    }

}

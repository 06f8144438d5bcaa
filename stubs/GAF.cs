// Stand-in for the GAF animation plug-in (not the plug-in): renders nothing. A clip plays the named
// sequence for SEQUENCE_TIME seconds; in wrap mode Once it then stops and raises on_stop_play.
using System;
using System.Collections.Generic;
using UnityEngine;
using GAF.Assets;
using GAFInternal.Core;

namespace GAFInternal.Core
{
    public enum GAFWrapMode { Once, Loop }

    public interface IGAFMovieClip
    {
        int getCurrentSequenceIndex();
        string sequenceIndexToName(int index);
    }
}

namespace GAF.Assets
{
    public class GAFMovieClipSettings
    {
        public GAFWrapMode wrapMode = GAFWrapMode.Once;
    }
}

namespace GAF.Core
{
    public class GAFBakedMovieClip : MonoBehaviour, IGAFMovieClip
    {
        public const float SEQUENCE_TIME = 1f;

        readonly List<string> mSequences = new List<string>();
        int mCurrent = -1;
        float mPlayed;
        bool mPlaying;

        public GAFMovieClipSettings settings { get; } = new GAFMovieClipSettings();

        public event Action<IGAFMovieClip> on_stop_play;

        /// <summary>Sets the sequence and, unless told not to, plays it from its start.</summary>
        public void setSequence(string sequenceName, bool autoPlay = true)
        {
            if (!mSequences.Contains(sequenceName)) mSequences.Add(sequenceName);
            mCurrent = mSequences.IndexOf(sequenceName);
            mPlayed = 0;
            mPlaying = autoPlay;
        }

        public int getCurrentSequenceIndex() { return mCurrent; }

        public string sequenceIndexToName(int index) { return index >= 0 && index < mSequences.Count ? mSequences[index] : string.Empty; }

        void Update()
        {
            if (!mPlaying) return;
            mPlayed += Time.deltaTime;
            if (mPlayed < SEQUENCE_TIME) return;
            if (settings.wrapMode == GAFWrapMode.Loop) { mPlayed = 0; return; }
            mPlaying = false;
            on_stop_play?.Invoke(this);
        }
    }
}

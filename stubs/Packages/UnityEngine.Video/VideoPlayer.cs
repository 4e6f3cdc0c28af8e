// Stand-in for Unity's VideoPlayer: plays (in name only) from the start; the host ends the clip.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField]
        private string _url;

        private bool _playing = true;

        public string url
        {
            get => _url;
            set => _url = value;
        }

        /// <summary>Raised when the clip has played to its end.</summary>
        public event EventHandler loopPointReached;

        public void Pause()
        {
            _playing = false;
        }

        /// <summary>Ends the clip if it is playing: playing stops and loopPointReached is raised.</summary>
        internal bool ReachEnd()
        {
            if (!_playing || !isActiveAndEnabled)
            {
                return false;
            }

            _playing = false;
            loopPointReached?.Invoke(this);
            return true;
        }
    }
}

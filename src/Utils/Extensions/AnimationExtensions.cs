namespace BoardKings.Utils.Extensions
{
    public static class AnimationExtensions
    {
        /// <summary>
        /// Plays the default clip when play is set, else stops it; a missing component is ignored.
        /// </summary>
        public static void SafePlayStop(this UnityEngine.Animation animation, bool play = false)
        {
            if (animation == null)
            {
                return;
            }

            if (play)
            {
                animation.Play();
            }
            else
            {
                animation.Stop();
            }
        }
    }
}

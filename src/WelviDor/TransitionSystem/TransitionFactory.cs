/*
 * Maps a transition name to a new transition object. Names that do not parse as a Transitions
 * value, and values with no case below, get a plain SceneTransition.
 */
using System;

namespace WelviDor.TransitionSystem
{
    public static class TransitionFactory
    {
        public static SceneTransition Create(string name)
        {
            // Matching is case-sensitive, and numeric strings also parse as enum values.
            if (!Enum.TryParse(name, out Transitions transition))
            {
                return new SceneTransition();
            }

            switch (transition)
            {
                case Transitions.Fade:
                    return new FadeTransition();
                case Transitions.Slide:
                    return new SlideTransition();
                case Transitions.Push:
                    return new PushTransition();
            }

            return new SceneTransition();
        }
    }
}

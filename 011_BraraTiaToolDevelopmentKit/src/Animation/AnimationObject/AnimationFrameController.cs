/*
 * Keeps an animation's playback position. UpdateFrame adds a step to the frame held in Time. When
 * a PlayPolicy delegate is set, the sum is passed through it together with StartFrame and EndFrame
 * before SetFrame stores it. Every setter raises a property-changed notification named after its
 * property. Equals compares all five values, while GetHashCode leaves PlayPolicy out.
 */
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Advances Time by StepFrame on each UpdateFrame; a PlayPolicy, when set, maps the advanced
    /// frame into the StartFrame..EndFrame range (loop, clamp and so on).
    /// </summary>
    public class AnimationFrameController : ObservableObject, IAnimationFrameController
    {
        /// <summary>
        /// Starts as a fresh AnimationFrame, so UpdateFrame can run before any frame is assigned;
        /// the setter checks with Ensure.Argument.NotNull before storing.
        /// </summary>
        private IAnimationFrame time = new AnimationFrame();
        private float startFrame;
        private float endFrame;
        /// <summary>
        /// Defaults to 1, so the parameterless UpdateFrame advances one frame per call.
        /// </summary>
        private float stepFrame = 1.0f;
        /// <summary>
        /// Null by default; the summed frame is then stored unmapped, so Time can run past
        /// EndFrame.
        /// </summary>
        private AnimationPlayPolicy playPolicy;

        public IAnimationFrame Time
        {
            get { return this.time; }
            set { Ensure.Argument.NotNull(value); this.time = value; OnPropertyChanged("Time"); }
        }

        public float StartFrame
        {
            get { return this.startFrame; }
            set { this.startFrame = value; OnPropertyChanged("StartFrame"); }
        }

        public float EndFrame
        {
            get { return this.endFrame; }
            set { this.endFrame = value; OnPropertyChanged("EndFrame"); }
        }

        public float StepFrame
        {
            get { return this.stepFrame; }
            set { this.stepFrame = value; OnPropertyChanged("StepFrame"); }
        }

        public AnimationPlayPolicy PlayPolicy
        {
            get { return this.playPolicy; }
            set { this.playPolicy = value; OnPropertyChanged("PlayPolicy"); }
        }

        public void UpdateFrame()
        {
            // StepFrame is read at each call, so a changed step applies from the next update.
            UpdateFrame(StepFrame);
        }

        public void UpdateFrame(float step)
        {
            // Example: Frame 9, step 1, StartFrame 0, EndFrame 10 gives 10, which the policy may
            // map; with no policy Time becomes 10. A negative step moves backwards.
            float frame = Time.Frame + step;
            if (PlayPolicy != null)
            {
                // The fourth argument is always passed as null here.
                frame = PlayPolicy(StartFrame, EndFrame, frame, null);
            }
            Time.SetFrame(frame);
        }

        /// <summary>
        /// Copies the frame values; Time is copied into this controller's own frame object.
        /// </summary>
        public void Set(object source)
        {
            var controller = source as IAnimationFrameController;
            // A source of another type makes the cast yield null and fails this same check.
            Ensure.Argument.NotNull(controller);

            Time.Set(controller.Time);
            StartFrame = controller.StartFrame;
            EndFrame = controller.EndFrame;
            StepFrame = controller.StepFrame;
            // The delegate reference is assigned, so both controllers share one policy.
            PlayPolicy = controller.PlayPolicy;
        }

        public override bool Equals(object other)
        {
            var controller = other as IAnimationFrameController;
            return controller != null &&
                Time.Equals(controller.Time) &&
                StartFrame == controller.StartFrame &&
                EndFrame == controller.EndFrame &&
                StepFrame == controller.StepFrame &&
                PlayPolicy == controller.PlayPolicy;
        }

        public override int GetHashCode()
        {
            // PlayPolicy is not hashed; all hashed values are compared in Equals, so equal
            // controllers still hash alike.
            return Time.GetHashCode() ^ StartFrame.GetHashCode() ^ EndFrame.GetHashCode() ^ StepFrame.GetHashCode();
        }
    }
}

/*
 * Holds five envelope settings as integers that raise change notifications. Each setter stores a
 * new value and raises PropertyChanged with the matching name constant, and does nothing when the
 * value is unchanged. Attack, decay, sustain and release start at 127, and hold starts at 0.
 */
using System.ComponentModel;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    public class Envelope : INotifyPropertyChanged
    {

        /// <summary>
        /// These constants equal the property names. StaticParameterProvider keys its parameters by
        /// property name, so it can find the parameter that a notification refers to.
        /// </summary>
        public const string PropertyNameAttack = "Attack";

        public const string PropertyNameDecay = "Decay";

        public const string PropertyNameSustain = "Sustain";

        public const string PropertyNameHold = "Hold";

        public const string PropertyNameRelease = "Release";

        private int attack = 127;

        private int decay = 127;

        private int sustain = 127;

        private int hold;

        private int release = 127;

        private event PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChanged += value;
            }
            remove
            {
                propertyChanged -= value;
            }
        }

        /// <summary>
        /// The setter does not clamp the value. The 0 to 127 range is metadata, which
        /// StaticParameterProvider reads as the parameter's minimum and maximum.
        /// </summary>
        [ValueRange(0, 127)]
        public int Attack
        {
            get { return attack; }
            set
            {
                // Because equal values are skipped, setting Attack to 127 on a fresh instance
                // raises no event.
                if (attack == value) return;
                attack = value;
                OnPropertyChanged(new PropertyChangedEventArgs(PropertyNameAttack));
            }
        }

        [ValueRange(0, 127)]
        public int Decay
        {
            get { return decay; }
            set
            {
                if (decay == value) return;
                decay = value;
                OnPropertyChanged(new PropertyChangedEventArgs(PropertyNameDecay));
            }
        }

        [ValueRange(0, 127)]
        public int Sustain
        {
            get { return sustain; }
            set
            {
                if (sustain == value) return;
                sustain = value;
                OnPropertyChanged(new PropertyChangedEventArgs(PropertyNameSustain));
            }
        }

        [ValueRange(0, 127)]
        public int Hold
        {
            get { return hold; }
            set
            {
                if (hold == value) return;
                hold = value;
                OnPropertyChanged(new PropertyChangedEventArgs(PropertyNameHold));
            }
        }

        [ValueRange(0, 127)]
        public int Release
        {
            get { return release; }
            set
            {
                if (release == value) return;
                release = value;
                OnPropertyChanged(new PropertyChangedEventArgs(PropertyNameRelease));
            }
        }

        /// <summary>
        /// Raises the event only when at least one handler is attached, and subscribers receive
        /// this envelope as the sender.
        /// </summary>
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, e);
            }
        }
    }
}

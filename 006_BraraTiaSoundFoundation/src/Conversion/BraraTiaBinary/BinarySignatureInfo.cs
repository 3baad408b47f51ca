/*
 * Holds eight four-character signature strings, one per kind of binary (sound archive, stream
 * sound, wave sound, sequence sound, bank, wave, wave archive, group), each starting from a
 * default and replaceable through its property. Every setter checks the new value with
 * CheckNagiveAndLength before storing it. When the check rejects a value, the field keeps its
 * previous signature. Getters return the stored string unchanged.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class BinarySignatureInfo
    {
        /// <summary>
        /// These defaults never pass through CheckNagiveAndLength, so any edit to them must keep
        /// exactly four characters by hand.
        /// </summary>
        private string _SoundArchiveSignature = "XSAR";
        private string _StreamSoundSignature = "XSTM";
        private string _WaveSoundSignature = "XWSD";
        private string _SequenceSoundSignature = "XSEQ";
        private string _BankSignature = "XBNK";
        private string _WaveSignature = "XWAV";
        private string _WaveArchiveSignature = "XWAR";
        private string _GroupSignature = "XGRP";

        public string SoundArchiveSignature
        {
            get
            {
                return _SoundArchiveSignature;
            }

            set
            {
                // The check runs before the assignment, so a failed Ensure call leaves
                // _SoundArchiveSignature as it was; the other setters keep the same order.
                CheckNagiveAndLength(value);
                _SoundArchiveSignature = value;
            }
        }

        public string StreamSoundSignature
        {
            get
            {
                return _StreamSoundSignature;
            }

            set
            {
                CheckNagiveAndLength(value);
                _StreamSoundSignature = value;
            }
        }

        public string WaveSoundSignature
        {
            get
            {
                return _WaveSoundSignature;
            }

            set
            {
                CheckNagiveAndLength(value);
                _WaveSoundSignature = value;
            }
        }

        public string SequenceSoundSignature
        {
            get
            {
                return _SequenceSoundSignature;
            }

            set
            {
                CheckNagiveAndLength(value);
                _SequenceSoundSignature = value;
            }
        }

        public string WaveSignature
        {
            get
            {
                return _WaveSignature;
            }

            set
            {
                CheckNagiveAndLength(value);
                _WaveSignature = value;
            }
        }

        public string WaveArchiveSignature
        {
            get
            {
                return _WaveArchiveSignature;
            }

            set
            {
                CheckNagiveAndLength(value);
                _WaveArchiveSignature = value;
            }
        }

        public string BankSignature
        {
            get
            {
                return _BankSignature;
            }
            set
            {
                CheckNagiveAndLength(value);
                _BankSignature = value;
            }
        }

        public string GroupSignature
        {
            get
            {
                return _GroupSignature;
            }
            set
            {
                CheckNagiveAndLength(value);
                _GroupSignature = value;
            }
        }

        /// <summary>
        /// Rejects null first, so Length is never read on a null string, then rejects any length
        /// other than 4; "XSAR" passes, while "XSA" or "XSARX" fail.
        /// </summary>
        private void CheckNagiveAndLength(string obj)
        {
            Ensure.Argument.NotNull(obj);
            Ensure.Argument.True(obj.Length == 4);
        }
    }
}

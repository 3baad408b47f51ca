/*
 * Carries the key and the parameter value of one change. Both must be non-null at construction,
 * and neither can change afterwards.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class ParameterEventArgs
        : EventArgs
    {
        #region field

        /// <summary>
        /// The Key property returns this field, which holds the constructor's key argument.
        /// </summary>
        private string _name;
        private IParameterValue _parameterValue;

        #endregion

        public ParameterEventArgs(string key, IParameterValue parameterValue)
        {
            Ensure.Argument.NotNull(key);
            Ensure.Argument.NotNull(parameterValue);

            _name = key;
            _parameterValue = parameterValue;
        }

        public string Key
        {
            get { return _name; }
        }

        public IParameterValue ParameterValue
        {
            get { return _parameterValue; }
        }
    }
}

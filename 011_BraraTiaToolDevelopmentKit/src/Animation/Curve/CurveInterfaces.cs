/*
 * Declares member-less interfaces that name specific key types, a sine-wave list, a curve factory
 * and a trigger key collection.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    public interface ILinearFloatKey : IFloatKey
    {
    }

    public interface IStepFloatKey : IFloatKey
    {
    }

    public interface ISinWaveCollection : IList<ISinWave>
    {
    }

    public interface IAnimationCurveFactory : Factory.INameFactory<object>
    {
    }

    public interface ITriggerKeyCollection : IAnimationKeyCollection<ITriggerKey>
    {
    }
}

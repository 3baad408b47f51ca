/*
 * Interfaces for a tree of named curve parameters, in which a group nests further elements and
 * exposes them both as a list and through an ICollectionView. The file also defines a per-member
 * animation record that pairs a path with a primitive animation and a compression flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public interface ICurveParameterElement
    {
        string Name { get; }
    }

    public interface ICurveParameterGroup : ICurveParameterElement
    {
        ICollectionView SubParametersCollectionView { get; }
        IList<ICurveParameterElement> SubParameters { get; }
    }

    public interface ICurveParameterListOwner
    {
        IList<ICurveParameterElement> Parameters { get; }
    }

    public interface IMemberAnimationData : ICloneable, ISettable
    {
        bool CompressEnable { get; set; }
        string Path { get; set; }
        IPrimitiveAnimation Animation { get; set; }
    }
}

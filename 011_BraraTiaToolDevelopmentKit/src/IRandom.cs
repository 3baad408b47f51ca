/*
 * Declares a cloneable, settable random source with integer and float draws.
 */
using System;

namespace BraraTia.ToolDevelopmentKit
{

    public interface IRandom : ISettable, ICloneable
    {
        int Next(int maxValue);

        float NextFloat();
    }
}

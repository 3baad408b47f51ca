/*
 * Converts keys between animation-curve keys and graph display keys. Float keys are matched by
 * kind (step, Hermite or linear), then multiplied into display space by option.DisplayScale on the
 * way in and divided back on the way out. Bool keys become 0 or 1 and are read back with a 0.5
 * threshold.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	class GraphConverterKey
	{
		public static GraphKey ToGraphKey(IFloatKey key, GraphOption option)
		{
			Ensure.Argument.NotNull(option);
			GraphKey gkey = null;
			// The first matching kind wins. A null key or an unknown kind fails every is-test, so
			// null is returned before any scaling.
			if (key is IStepFloatKey)
			{
				gkey = new GraphKeyStep(key.Frame, key.Value);
			}
			else if (key is IHermiteFloatKey)
			{
				var hkey = key as IHermiteFloatKey;
				gkey = new GraphKeyHermite(hkey.Frame, hkey.Value, hkey.InSlope, hkey.OutSlope);
			}
			else if (key is ILinearFloatKey)
			{
				gkey = new GraphKeyLinear(key.Frame, key.Value);
			}
			else
			{
				return null;
			}

			SetScaleToDisplay(gkey, option);
			return gkey;
		}

		public static IFloatKey ToAnimKey(GraphKey key, GraphOption option)
		{
			Ensure.Argument.NotNull(option);
			Ensure.Argument.NotNull(option.DisplayScale);

			IFloatKey akey = null;
			if (key is GraphKeyStep)
			{
				akey = new StepFloatKey(key.X, key.Y);
			}
			else if (key is GraphKeyHermite)
			{
				var hkey = key as GraphKeyHermite;
				akey = new HermiteFloatKey(hkey.X, hkey.Y, hkey.InSlope, hkey.OutSlope);
			}
			else if (key is GraphKeyLinear)
			{
				akey = new LinearFloatKey(key.X, key.Y);
			}
			else if (key is GraphKeyInt)
			{
				akey = new StepFloatKey(key.X, key.Y);
			}
			else
			{
				return null;
			}

			SetFromDisplayScale(akey, option);
			return akey;
		}

		public static GraphKey ToGraphKey(IBoolKey key)
		{
			if (key == null)
			{
				return null;
			}

			float translated;
			if (key.Value == true)
			{
				translated = 1.0f;
			}
			else
			{
				translated = 0.0f;
			}

			return new GraphKeyBool(key.Frame, translated);
		}

		public static IBoolKey ToAnimBoolKey(GraphKey key)
		{
			bool translated;
			// Graph values of 0.5 or more read as true, so 0.4 gives false and 0.5 gives true.
			if (0.5 <= key.Y)
			{
				translated = true;
			}
			else
			{
				translated = false;
			}

			return new BoolKey(key.X, translated);
		}

		static void SetScaleToDisplay(GraphKey key, GraphOption option)
		{
			GraphVector2 scale = new GraphVector2(option.DisplayScale);
			key.X *= scale.X;
			key.Y *= scale.Y;

			if (key is GraphKeyHermite)
			{
				var gKeyHermite = key as GraphKeyHermite;
				// Slopes are dy/dx, so they scale by Y over X. With scale (2, 10), a key at (3,
				// 0.5) with slope 1 becomes (6, 5) with slope 5.
				gKeyHermite.InSlope *= scale.Y / scale.X;
				gKeyHermite.OutSlope *= scale.Y / scale.X;
			}
		}

		static void SetFromDisplayScale(IFloatKey key, GraphOption option)
		{
			GraphVector2 scale = new GraphVector2(option.DisplayScale);
			key.Frame /= scale.X;
			key.Value /= scale.Y;

			if (key is IHermiteFloatKey)
			{
				var akeyhermite = key as IHermiteFloatKey;
				// Dividing by the same ratios undoes SetScaleToDisplay, so (6, 5) with slope 5
				// returns to (3, 0.5) with slope 1.
				akeyhermite.InSlope /= scale.Y / scale.X;
				akeyhermite.OutSlope /= scale.Y / scale.X;
			}
		}
	}
}

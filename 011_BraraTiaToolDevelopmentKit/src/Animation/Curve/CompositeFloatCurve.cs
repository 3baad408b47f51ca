using System;
using System.ComponentModel;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
	/// <summary>
	/// The composite curve is a collection of a bool curve or two, and a float curve or two.
	/// It can decide to use the bool curves to decide whether the specific float curve can be used or not, and according to some composite mode, using the float curves to calculate a float value for the composite curve.
	/// The composite curve itself can also be regarded as curve, and in some other special circumstances, it can also be used as a composite item.
	/// </summary>
	public class CompositeFloatCurve : FloatCurve, ICompositeFloatCurve
	{
		/// <summary>
		/// The start frame on a timeline.
		/// </summary>
		private float startFrame;

		/// <summary>
		/// The first float curve which will also be called the left curve. Accroding parameter in the Composite Mode, the left curve will participate in the value composite or not.
		/// </summary>
		private IFloatCurve leftCurve;

		/// <summary>
		/// The second float curve which will also be called the right curve. Accroding parameter in the Composite Mode, the right curve will participate in the value composite or not.
		/// </summary>
		private IFloatCurve rightCurve;

		/// <summary>
		/// There can be a bool curve to decide whether the left float curve can participate in the calculation or not, if the value is false, the left float curve will not participate in the following calculation process.
		/// If there is no bool curve atachted, then in the following calculation process, the curve will be regarded as a bool curve that evalutes true everywher in the following calculation process.
		/// </summary>
		private IBoolCurve leftBoolCurve;

		/// <value> The second bool curve, use the same logic as <see cref="LeftBoolCurve">.</see>. </value>
		private IBoolCurve rightBoolCurve;

		/// <value> The compostion mode, which will decide how the left float curve and right float curve are combined together.	</value>
		private CompositeMode compositeMode;

		/// <summary>
		/// Initializes a new instance of the CompositeFloatCurve class with a set of default parameter.
		/// </summary>
		public CompositeFloatCurve()
		{
			// Defaults give a range of 0 to 1 with no curves attached, so every frame samples to 0
			// until curves are set.
			this.StartFrame = 0f;
			this.EndFrame = 1f;
			this.DefaultValue = 0f;
			this.LeftCurve = null;
			this.LeftBoolCurve = null;
			this.RightCurve = null;
			this.RightBoolCurve = null;
			this.CompositeMode = CompositeMode.Add;
		}

		/// <summary>
		/// Initializes a new instance of the CompositeFloatCurve class and copy from another ICompositeFloatCurve.
		/// </summary>
		/// <param name="source">The source curve.</param>
		public CompositeFloatCurve(ICompositeFloatCurve source)
		{
			// Set dereferences the source after an "as" cast, so this constructor requires a
			// non-null source that implements ICompositeFloatCurve.
			this.Set(source);
		}

		/// <summary>
		/// Gets or sets the start frame on a timeline.
		/// </summary>
		/// <remarks>
		/// The start frame can also be seen as the key. This curve type has only the start frame, other types of curve may have more frames related to it
		/// on a timeline, although they will be called key as well.
		/// </remarks>
		/// <value>The start frame on a timeline.</value>
		public override float StartFrame
		{
			get
			{
				return this.startFrame;
			}

			set
			{
				this.startFrame = value;
				this.OnPropertyChanged("StartFrame");
			}
		}

		/// <see cref="CompositeFloatCurve.leftCurve"></see>
		public IFloatCurve LeftCurve
		{
			get
			{
				return this.leftCurve;
			}

			set
			{
				this.leftCurve = value;
				this.OnPropertyChanged("LeftCurve");
			}
		}

		/// <see cref="CompositeFloatCurve.rightCurve"></see>
		public IFloatCurve RightCurve
		{
			get
			{
				return this.rightCurve;
			}

			set
			{
				this.rightCurve = value;
				this.OnPropertyChanged("RightCurve");
			}
		}

		/// <see cref="CompositeFloatCurve.leftBoolCurve"></see>
		public IBoolCurve LeftBoolCurve
		{
			get
			{
				return this.leftBoolCurve;
			}

			set
			{
				this.leftBoolCurve = value;
				this.OnPropertyChanged("LeftBoolCurve");
			}
		}

		/// <see cref="CompositeFloatCurve.rightBoolCurve"></see>
		public IBoolCurve RightBoolCurve
		{
			get
			{
				return this.rightBoolCurve;
			}

			set
			{
				this.rightBoolCurve = value;
				this.OnPropertyChanged("RightBoolCurve");
			}
		}

		/// <see cref="CompositeFloatCurve.compositeMode"></see>
		public CompositeMode CompositeMode
		{
			get
			{
				return this.compositeMode;
			}

			set
			{
				this.compositeMode = value;
				this.OnPropertyChanged("CompositeMode");
			}
		}

		/// <summary>
		/// Gets a value indicating whether the curve is constant or not.
		/// </summary>
		public override bool IsConstant
		{
			get
			{
				// A missing float curve counts as constant, because SampleValue then contributes 0
				// for that side at every frame.
				bool isRightConstant = this.RightCurve == null || this.RightCurve.IsConstant;
				bool isLeftConstant = this.LeftCurve == null || this.LeftCurve.IsConstant;

				// A switching bool curve makes the output vary even when the float curve is
				// constant, so it overrides the float curve's answer.
				if (this.RightBoolCurve != null && !this.RightBoolCurve.IsConstant)
				{
					isRightConstant = false;
				}

				if (this.LeftBoolCurve != null && !this.LeftBoolCurve.IsConstant)
				{
					isLeftConstant = false;
				}

				return isRightConstant && isLeftConstant;
			}
		}

		/// <summary>
		/// Clone the key.
		/// </summary>
		/// <returns>The copied key.</returns>
		public override object Clone()
		{
			return new CompositeFloatCurve(this);
		}

		#region Assignment
		/// <summary>
		/// Set a new composite curve according to an object source which is supposed to be a CompositeFloatCurve instance.
		/// </summary>
		/// <param name="source">The source object.</param>
		public override void Set(object source)
		{
			this.Set(source as IAnimationCurve);
		}

		/// <summary>
		/// Set a new composite curve according to an IAnimationCurve source which is supposed to be a CompositeFloatCurve instance.
		/// </summary>
		/// <param name="curve">The source curve.</param>
		public override void Set(IAnimationCurve curve)
		{
			ICompositeFloatCurve composite = curve as ICompositeFloatCurve;
			// The base class copies its own state first; the composite's frames and curves are
			// then overwritten here, so the order only matters if the base raises notifications.
			base.Set(curve);

			// The "as" cast above yields null for a non-composite curve, and this line would then
			// throw a NullReferenceException.
			this.StartFrame = composite.StartFrame;
			this.EndFrame = composite.EndFrame;
			this.CompositeMode = composite.CompositeMode;

			if (composite.LeftCurve != null)
			{
				// Sub-curves are cloned, not shared, so editing the copy never changes the source
				// curve's children.
				this.LeftCurve = (IFloatCurve)composite.LeftCurve.Clone();
			}
			else
			{
				this.LeftCurve = null;
			}

			if (composite.RightCurve != null)
			{
				this.RightCurve = (IFloatCurve)composite.RightCurve.Clone();
			}
			else
			{
				this.RightCurve = null;
			}

			if (composite.LeftBoolCurve != null)
			{
				this.LeftBoolCurve = (IBoolCurve)composite.LeftBoolCurve.Clone();
			}
			else
			{
				this.LeftBoolCurve = null;
			}

			if (composite.RightBoolCurve != null)
			{
				this.RightBoolCurve = (IBoolCurve)composite.RightBoolCurve.Clone();
			}
			else
			{
				this.RightBoolCurve = null;
			}
		}
		#endregion

		#region Evaluation
		/// <summary>
		/// Evaluate the value corresponding to the given frame according to the composite curve.
		/// </summary>
		/// <param name="frame">The evaluating frame.</param>
		/// <returns>The value corresponding to the frame.</returns>
		public override float Evaluate(float frame)
		{
			EvalInfo info = new EvalInfo(this, frame);
			// Frames inside the range also take PostRepeatMethod; each repeat handler still
			// returns the in-range sample there.
			AnimationCurveRepeatMethod repeatMethod = this.GetRepeatMethod(frame);
			return this.Evaluate(info, repeatMethod);
		}
		#endregion

		#region Visitting
		/// <summary>
		/// Visit all the used floating point value and bool value in this curve and apply a visitor on each value which can change the value outside.
		/// </summary>
		/// <param name="visitor">The visitor, which can take a floating point value and a bool value and calculate an instant new floating point value and bool value as the value to be set into this curve. For bool value, it can be the same value, and for float value, it can be the same value as well.</param>
		public override void VisitKeys(AnimationVisitKeyDelegate visitor)
		{
			// Only the sub-curves that are attached are visited.
			if (this.LeftCurve != null)
			{
				this.LeftCurve.VisitKeys(visitor);
			}

			if (this.RightCurve != null)
			{
				this.RightCurve.VisitKeys(visitor);
			}

			if (this.LeftBoolCurve != null)
			{
				this.LeftBoolCurve.VisitKeys(visitor);
			}

			if (this.RightBoolCurve != null)
			{
				this.RightBoolCurve.VisitKeys(visitor);
			}
		}

		#endregion

		#region Overridden Methods
		/// <summary>
		/// Return a string representing this composite curve.
		/// </summary>
		/// <returns>A string that represent this composite curve with some parameters.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("CompositeFloatCurve(");
			builder.AppendFormat("PreRepeatMethod[{0}]", this.PreRepeatMethod);
			builder.AppendFormat(" PostRepeatMethod[{0}]", this.PostRepeatMethod);
			builder.AppendFormat(" DefaultValue[{0}]", this.DefaultValue);
			builder.Append(" StartFrame[" + this.StartFrame + "]");
			builder.Append(" EndFrame[" + this.EndFrame + "]");
			builder.Append(" CompositeMode[" + this.CompositeMode + "]");
			builder.AppendLine();
			builder.AppendLine("LeftCurve( " + this.LeftCurve + " )");
			builder.AppendLine("RightCurve( " + this.RightCurve + " )");
			builder.AppendLine("LeftBoolCurve( " + this.LeftBoolCurve + " )");
			builder.AppendLine("RightBoolCurve( " + this.RightBoolCurve + " )");
			builder.Append(")");
			return builder.ToString();
		}

		/// <summary>
		/// Return whether the other object is equal to this curve according to the definition of the Equals(CompositeFloatCurve other).
		/// </summary>
		/// <param name="other">The other object.</param>
		/// <returns>True if the other object is the same as this one, otherwise false.</returns>
		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}

			if (other == this)
			{
				return true;
			}

			if (other.GetType() != this.GetType())
			{
				return false;
			}

			return this.Equals(other as CompositeFloatCurve);
		}

		#region Hash
		/// <summary>
		/// Return the hash code for this CompositeFloatCurve.
		/// </summary>
		/// <returns>The computed hash code.</returns>
		public override int GetHashCode()
		{
			// XOR of the parts means a sub-curve whose hash is 0 leaves the result unchanged;
			// equal curves still hash equally as long as the base does.
			int result = base.GetHashCode();
			result ^= this.DefaultValue.GetHashCode();

			if (this.LeftCurve != null)
			{
				result ^= this.LeftCurve.GetHashCode();
			}

			if (this.RightCurve != null)
			{
				result ^= this.RightCurve.GetHashCode();
			}

			if (this.LeftBoolCurve != null)
			{
				result ^= this.LeftBoolCurve.GetHashCode();
			}

			if (this.RightBoolCurve != null)
			{
				result ^= this.RightBoolCurve.GetHashCode();
			}

			return result;
		}
		#endregion
		#endregion

		/// <summary>
		/// Return whether the other CompositeFloatCurve is equal to this one.
		/// </summary>
		/// <param name="other">The other object as a CompositeFloatCurve.</param>
		/// <returns>True if the other object is the same as this one, otherwise false.</returns>
		protected bool Equals(CompositeFloatCurve other)
		{
			// DefaultValue is compared only through base.Equals, while StartFrame, EndFrame and
			// CompositeMode are compared here.
			return base.Equals(other) &&
				this.StartFrame == other.StartFrame &&
				this.EndFrame == other.EndFrame &&
				this.CompositeMode == other.CompositeMode &&
				this.Equals(this.LeftCurve, other.LeftCurve) &&
				this.Equals(this.RightCurve, other.RightCurve) &&
				this.Equals(this.LeftBoolCurve, other.LeftBoolCurve) &&
				this.Equals(this.RightBoolCurve, other.RightBoolCurve);
		}

		#region Help Algorithm
		/// <summary>
		/// Compare two curves.
		/// </summary>
		/// <param name="oldCurve">The old curve.</param>
		/// <param name="newCurve">The new curve.</param>
		/// <returns>True if both curves are null or equal, otherwise false.</returns>
		private bool Equals(IAnimationCurve oldCurve, IAnimationCurve newCurve)
		{
			// Two missing curves are equal, and a missing curve never equals a present one; a
			// present curve compared with null defers to its own Equals.
			if (oldCurve == null && newCurve == null)
			{
				return true;
			}
			else if (oldCurve == null || !oldCurve.Equals(newCurve))
			{
				return false;
			}

			return true;
		}
		#endregion

		#region Evaluation Help Algorithms
		/// <summary>
		/// Evaluate the value according to the eval info and an overriden repeat method.
		/// </summary>
		/// <remarks>The value to be evaluated can be one from the repeated key.</remarks>
		/// <param name="info">The eval info that contains curve and everything calculated ahead that will be used in the future.</param>
		/// <param name="repeatMethod">The repeat method used to evaluate the value.</param>
		/// <returns>The evaluated value, which can be a value from repeated key.</returns>
		private float Evaluate(EvalInfo info, AnimationCurveRepeatMethod repeatMethod)
		{
			switch (repeatMethod)
			{
				case AnimationCurveRepeatMethod.Mirror:
					return this.RepeatValueOnMirror(info);
				case AnimationCurveRepeatMethod.None:
					return this.RepeatValueOnNone(info);
				case AnimationCurveRepeatMethod.Repeat:
					return this.RepeatValueOnRepeat(info);
				case AnimationCurveRepeatMethod.RelativeRepeat:
					return this.RepeatValueOnRelativeRepeat(info);
				// An unrecognised repeat method falls back to DefaultValue rather than sampling
				// any curve.
				default:
					return this.DefaultValue;
			}
		}

		/// <summary>
		/// Decide which repeat mode will be used to evaluate the value according to the sample frame.
		/// </summary>
		/// <param name="frame">The frame.</param>
		/// <returns>The decided repeat mode.</returns>
		private AnimationCurveRepeatMethod GetRepeatMethod(float frame)
		{
			if (frame < this.StartFrame)
			{
				return this.PreRepeatMethod;
			}
			else
			{
				return this.PostRepeatMethod;
			}
		}

		/// <summary>
		/// Return evaluate value from repeat values according to the None mode.
		/// </summary>
		/// <param name="info">The evaluate information that is used during the evaluate process.</param>
		/// <returns>The evaluated value, which is the value at the start or end frame outside the curve range.</returns>
		private float RepeatValueOnNone(EvalInfo info)
		{
			// None clamps: any frame before the start takes the start value and any frame after
			// the end takes the end value.
			if (info.Frame < this.StartFrame)
			{
				return this.SampleValueOfStartFrame();
			}

			if (this.EndFrame < info.Frame)
			{
				return this.SampleValueOfEndFrame();
			}

			return this.SampleValue(info.Frame);
		}

		/// <summary>
		/// Return evaluate value from repeat values according to the Repeat mode.
		/// </summary>
		/// <param name="info">The evaluate information that is used during the evaluate process.</param>
		/// <returns>The evaluated value which can be a value from an repeat key.</returns>
		private float RepeatValueOnRepeat(EvalInfo info)
		{
			// RegularFrame folds the frame back into the range, so the curve simply repeats with
			// the same values every span.
			return this.SampleValue(info.RegularFrame);
		}

		/// <summary>
		/// Return evaluate value from repeat values according to the Mirror mode.
		/// </summary>
		/// <param name="info">The evaluate information that is used during the evaluate process.</param>
		/// <returns>The evaluated value which can be a value from an repeat key.</returns>
		private float RepeatValueOnMirror(EvalInfo info)
		{
			// Even spans play forwards and odd spans play backwards, so adjacent spans meet at
			// matching values.
			if (info.IsSpanNumberEven())
			{
				return this.SampleValue(info.RegularFrame);
			}
			else
			{
				return this.SampleValue(info.RegularMirrorFrame);
			}
		}

		/// <summary>
		/// Return evaluate value from repeat values according to the RelativeRepeat mode.
		/// </summary>
		/// <param name="info">The evaluate information that is used during the evaluate process.</param>
		/// <returns>The evaluated value which can be a value from an repeat key.</returns>
		private float RepeatValueOnRelativeRepeat(EvalInfo info)
		{
			// Each span is offset by the net change across one span. For example, with a start
			// value 2, an end value 5 and DurationNumber 3, the offset is (5 - 2) * 3 = 9 added to
			// the folded sample.
			float difference = this.SampleValueOfEndFrame() - this.SampleValueOfStartFrame();
			int spanNumber = info.DurationNumber;
			float regularFrame = info.RegularFrame;
			float value = this.SampleValue(regularFrame) +
				difference * spanNumber;
			return value;
		}
		#endregion

		#region Evaluate Composite Values according to Composite Mode
		/// <summary>
		/// Sample the value according to the two left and right bool curve and according to the composite mode to compose the evaluation.
		/// </summary>
		/// <param name="frame">The evaluating frame.</param>
		/// <returns>The evaluated composite value.</returns>
		private float SampleValue(float frame)
		{
			// A missing bool curve samples true, so an unswitched float curve is always on.
			bool leftValue = this.SampleCurveValue(this.LeftBoolCurve, frame);
			bool rightValue = this.SampleCurveValue(this.RightBoolCurve, frame);

			// A curve needs both its switch on and a float curve present to take part.
			bool leftCanCompose = leftValue && this.LeftCurve != null;
			bool rightCanCompose = rightValue && this.RightCurve != null;

			if (leftCanCompose && rightCanCompose)
			{
				switch (this.CompositeMode)
				{
					case CompositeMode.Add:
						return this.LeftCurve.Evaluate(frame) + this.RightCurve.Evaluate(frame);

					case CompositeMode.Mult:
						return this.LeftCurve.Evaluate(frame) * this.RightCurve.Evaluate(frame);

					// A composite mode other than Add or Mult yields 0 when both sides are active.
					default:
						return 0;
				}
			}

			// With only one side active the mode is ignored and that side's value passes through
			// unchanged.
			if (leftCanCompose)
			{
				return this.LeftCurve.Evaluate(frame);
			}

			if (rightCanCompose)
			{
				return this.RightCurve.Evaluate(frame);
			}

			// Neither side active yields 0, not DefaultValue.
			return 0;
		}

		/// <summary>
		/// Return whether the sample value from the bool curve is true or not.
		/// </summary>
		/// <param name="boolCurve">The bool curve.</param>
		/// <param name="frame">The sample frame.</param>
		/// <returns>True if the sample value is true, otherwise false.</returns>
		private bool SampleCurveValue(IBoolCurve boolCurve, float frame)
		{
			bool value = true;

			if (boolCurve != null)
			{
				value = boolCurve.Evaluate(frame);
			}

			return value;
		}

		/// <summary>
		/// Check whether the frame lies within the range of this curve.
		/// </summary>
		/// <param name="frame">The sample frame value.</param>
		/// <returns>True if the frame lies between the start frame and the end frame, otherwise false.</returns>
		private bool BoolValue(float frame)
		{
			if (frame < this.StartFrame)
			{
				return false;
			}
			else if (this.EndFrame < frame)
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Return the value at the start of this whole curve.
		/// </summary>
		/// <returns>The value at the start of this whole curve.</returns>
		private float SampleValueOfStartFrame()
		{
			return this.SampleValue(this.StartFrame);
		}

		/// <summary>
		/// Return the value at the end of this whole curve.
		/// </summary>
		/// <returns>The value at the end of this whole curve.</returns>
		private float SampleValueOfEndFrame()
		{
			// The end is taken as StartFrame plus Duration, so it matches EndFrame only when
			// Duration equals EndFrame minus StartFrame.
			return this.SampleValue(this.StartFrame + this.Duration);
		}
	}
}

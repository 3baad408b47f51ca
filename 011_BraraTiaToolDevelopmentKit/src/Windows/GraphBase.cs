/*
 * Base for graph elements: it tracks a selected flag and gives do-nothing defaults for drawing,
 * selecting, moving and bounding boxes. The copy constructor and Clone both copy through Set, and
 * Equals and GetHashCode depend only on IsSelected.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	class GraphBase : ICloneable
	{
		bool isSelected = false;

		public GraphBase()
		{
		}

		// 引数として与えられたオブジェクトを複製して、インスタンスを生成します。
		public GraphBase(GraphBase source)
		{
			this.Set(source);
		}

		public virtual bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		public virtual void Draw(GraphArgsDraw args) { }

		public virtual bool TryToSelect(GraphArgsSelect args)
		{
			return false;
		}

		public virtual void UnSelect()
		{
			IsSelected = false;
		}

		public virtual void MoveSelection(GraphArgsMove args) { }

		public virtual void OnEndMove(GraphArgsMove args)
		{ }

		public virtual GraphRectangle GetSelectedBoundingBox()
		{
			return new GraphRectangle();
		}

		public virtual GraphRectangle GetBoundingBox()
		{
			return new GraphRectangle();
		}

		public virtual void Set(object source)
		{
			// An object that is not a GraphBase becomes null here and so fails the NotNull check
			// in Set(GraphBase).
			Set(source as GraphBase);
		}

		public virtual object Clone()
		{
			// This always creates a plain GraphBase, so a derived class that does not override
			// Clone loses its type on copy.
			return new GraphBase(this);
		}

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
			// Instances of different runtime types never compare equal, even when their IsSelected
			// values match.
			if (other.GetType() != GetType())
			{
				return false;
			}
			return Equals(other as GraphBase);
		}

		public override int GetHashCode()
		{
			return IsSelected.GetHashCode();
		}

		protected bool Equals(GraphBase other)
		{
			Ensure.Argument.NotNull(other);
			return other.IsSelected == IsSelected;
		}

		protected virtual void Set(GraphBase source)
		{
			Ensure.Argument.NotNull(source);
			IsSelected = source.IsSelected;
		}
	}
}

/*
 * Collects the animation targets that one animation tag selects from a set of layout animations.
 * It repeats and trims each target's keys to the tag's frame range and groups them by content name
 * and content kind. The constructor does all the work and stores a flat result, which GetEntries
 * returns and BuildRefResMap scans for texture-pattern keys to gather the textures they reference.
 * getAnimationTypeInfo maps each animation type to a content kind plus a slot index in an item's
 * targets array, and ToAnimationType maps a kind and slot back to a type.
 */
using System;
using System.Collections.Generic;
using VALLELIO.LayoutBinaryConverter.Properties;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;

internal class AnimGroupBuilder
{
	/// <summary>
	/// Items of all pane contents followed by all material contents; stays null when no target
	/// survives the filters, and GetEntries then returns null.
	/// </summary>
	private AnimTargetItem[] entries;

	public AnimGroupBuilder(
		LAN[] lans,
		ShareGroup animTag,
		bool optimize,
		bool omitSingleKeyIfAnimated,
		bool omitSingleKey,
		bool omitOutOfRangeTargets,
		bool extendInfinity)
	{
		// One name-keyed dictionary per content kind, indexed by the kind's integer value, so a
		// pane and a material with the same name stay separate items.
		Dictionary<String, AnimTargetItem>[] tags = new Dictionary<String, AnimTargetItem>[2];

		for (Int32 i = 0; i < tags.Length; i++)
		{
			tags[i] = new Dictionary<string, AnimTargetItem>( );
		}

		foreach (LAN lan in lans)
		{
			if (!IsOutputTarget(lan.animType, animTag.Tag))
				continue;

			AnimContentType contentType;
			Int32 tagIdx = getAnimationTypeInfo(lan.animType, out contentType);

			Dictionary<String, AnimTargetItem> tagContainer = tags[(int) contentType];

			foreach (AnimContent content in lan.animContent)
			{
				AnimTargetItem tag;

				List<AnimTarget> targets =
					new List<AnimTarget>(content.Items.Length);

				foreach (AnimTarget target in content.Items)
				{
					AnimTarget convData = target;

					// Repeats keys before trimming so the trim sees the copies that reach into the
					// tag's range.
					if (extendInfinity)
					{
						convData = ExtendKeys(
							convData, animTag.Tag.startFrame,
							animTag.Tag.endFrame);
					}

					convData = TrimKeys(
						convData, animTag.Tag.startFrame,
						animTag.Tag.endFrame);

					if (optimize)
					{
						// A single-key target is dropped when the tag's FrameSize is positive and
						// omitSingleKeyIfAnimated is set, or whenever omitSingleKey is set.
						if (convData.key.Length == 1)
						{
							if (omitSingleKeyIfAnimated && animTag.FrameSize > 0)
								continue;

							if (omitSingleKey)
								continue;
						}

						// Drops targets with no key inside startFrame..endFrame, both ends
						// inclusive.
						if (omitOutOfRangeTargets &&
							!Array.Exists(convData.key, key =>
								animTag.Tag.startFrame <= key.frame &&
								key.frame <= animTag.Tag.endFrame))
						{
							continue;
						}
					}

					targets.Add(convData);
				}

				// Contents left with no target create no item.
				if (targets.Count <= 0)
					continue;

				if (!tagContainer.TryGetValue(content.name, out tag))
				{
					tag = new AnimTargetItem(contentType, content);
					tagContainer.Add(tag.name, tag);
				}

				// Each animation type has its own slot, so a later LAN of the same type for the
				// same name replaces the earlier list.
				tag.targets[tagIdx] = targets;
			}
		}

		Int32 tagTargets = 0;

		foreach (Dictionary<string, AnimTargetItem> ctr in tags)
		{
			tagTargets += ctr.Count;
		}

		if (tagTargets > 0)
		{
			entries = new AnimTargetItem[tagTargets];

			Int32 tagIdx = 0;

			foreach (Dictionary<string, AnimTargetItem> ctr in tags)
			{
				ctr.Values.CopyTo(entries, tagIdx);
				tagIdx += ctr.Count;
			}
		}
	}

	public AnimTargetItem[] GetEntries( )
	{
		return this.entries;
	}

	public SortedList<string, RefRes> BuildRefResMap(AnimTag tag)
	{
		SortedList<string, RefRes> sortedTextures =
			new SortedList<string, RefRes>(StringComparer.InvariantCultureIgnoreCase);

		AnimContentType contentType;
		Int32 index =
			getAnimationTypeInfo(AnimationType.TexturePattern, out contentType);

		// Throws ConversionException for texture-pattern targets without refRes, for key values
		// that don't fit UInt16 or lie past the refRes array, and for keys that aren't StepU16.
		// Names compare case-insensitively, so the first texture seen under a name wins.
		foreach (AnimTargetItem item in this.entries ?? new AnimTargetItem[0])
		{
			if (item.contentType != contentType)
				continue;

			if (item.targets[index] == null)
				continue;

			foreach (AnimTarget target in item.targets[index])
			{
				if (target.refRes == null)
				{
					throw new ConversionException(String.Format(
						Resources.ErrorOutOfRangeAnimTexPatternTarget, 0));
				}

				try
				{
					foreach (StepU16 key in target.key)
					{
						RefRes texture = null;

						try
						{
							texture =
								target.refRes[checked((UInt16) ((Hermite) key).value)];
						}
						catch (OverflowException)
						{
							throw new ConversionException(String.Format(
								Resources.ErrorOutOfRangeAnimTexPatternTarget,
								((Hermite) key).value));
						}
						catch (IndexOutOfRangeException)
						{
							throw new ConversionException(String.Format(
								Resources.ErrorOutOfRangeAnimTexPatternTarget,
								((Hermite) key).value));
						}

						if (sortedTextures.ContainsKey(texture.name))
							continue;

						sortedTextures.Add(texture.name, texture);
					}
				}
				catch (InvalidCastException)
				{
					throw new ConversionException(
						Resources.ErrorInvalidTexPatternKeyType);
				}
			}
		}

		return sortedTextures;
	}

	private static AnimTarget TrimKeys(AnimTarget target, Int32 startFrame, Int32 endFrame)
	{
		Hermite[] keys = target.key;

		Int32 first = 0;
		// first stops at the first key after startFrame and then steps back, so the key at or
		// before startFrame is kept for the value at the start. For example, frames 0,10,20,30
		// with range 10..20 give first=1, and the mirror loop below gives last=2.
		while (first < keys.Length && keys[first].frame <= startFrame)
		{
			first++;
		}

		if (first > 0)
		{
			first--;
		}

		Int32 last = keys.Length - 1;
		while (last >= 0 && keys[last].frame >= endFrame)
		{
			last--;
		}

		if (last < keys.Length - 1)
		{
			last++;
		}

		// Keeps the whole run of step keys sharing the last frame, so a jump at that frame is not
		// cut in half.
		while (last + 1 < keys.Length &&
			keys[last].slopeType == SlopeType.Step &&
			keys[last].frame == keys[last + 1].frame)
		{
			last++;
		}

		// Drops trailing keys that repeat the last key's value with zero slope, since they change
		// nothing. It stops once the previous key lies before startFrame while the last key is
		// within endFrame.
		for (Int32 prev = last - 1; prev >= first; prev--)
		{
			if (keys[prev].frame < startFrame && keys[last].frame <= endFrame)
				break;

			if (!IsSameFlatKey(keys[last], keys[prev]))
				break;

			last = prev;
		}

		Int32 origFirst = first;
		// Likewise advances first over the leading flat keys equal to it.
		for (Int32 next = first + 1; next <= last; next++)
		{
			if (!IsSameFlatKey(keys[first], keys[next]))
				break;

			first = next;
		}

		// If that skip landed on a key sharing its frame with the next key (a jump), steps back
		// one so the value before the jump is kept.
		if (origFirst < first &&
			first + 1 <= last &&
			keys[first].frame == keys[first + 1].frame)
		{
			first--;
		}

		// Returns the input unchanged when nothing was cut.
		if (first == 0 && last == keys.Length - 1)
			return target;

		Hermite[] trimmed = new Hermite[last - first + 1];
		Array.Copy(keys, first, trimmed, 0, trimmed.Length);
		return target.Duplicate(trimmed);
	}

	/// <summary>
	/// Needs at least one key. When the infinity type is Repeat and the key span is positive, adds
	/// copies of all keys shifted by whole spans until startFrame..endFrame is covered. For
	/// example, keys 0..10 with range -25..30 have span 10, so preCount=ceil(25/10)=3 and
	/// postCount=ceil(20/10)=2, giving six copies at offsets -30 to 20.
	/// </summary>
	public static AnimTarget ExtendKeys(AnimTarget target, Int32 startFrame, Int32 endFrame)
	{
		float firstFrame = target.key[0].frame;
		float lastFrame = target.key[target.key.Length - 1].frame;
		float frameLength = lastFrame - firstFrame;
		Int32 preCount = 0;
		Int32 postCount = 0;

		if (startFrame < firstFrame &&
			target.preInfinityType == InfinityType.Repeat &&
			frameLength > 0f)
		{
			preCount = (Int32) Math.Ceiling((firstFrame - (double) startFrame) / frameLength);
		}

		if (lastFrame < endFrame &&
			target.postInfinityType == InfinityType.Repeat &&
			frameLength > 0f)
		{
			postCount = (Int32) Math.Ceiling((endFrame - (double) lastFrame) / frameLength);
		}

		List<Hermite> keys =
			new List<Hermite>(target.key.Length * (preCount + 1 + postCount));

		for (Int32 i = -preCount; i <= postCount; i++)
		{
			AppendKeys(keys, target.key, i * frameLength);
		}

		return target.Duplicate(keys.ToArray());
	}

	private static void AppendKeys(List<Hermite> dest, Hermite[] keys, float frameOffset)
	{
		if (keys.Length == 0)
			return;

		float firstFrame = keys[0].frame + frameOffset;

		Int32 idx = dest.Count;
		// When the previous copy ends on the frame where this copy starts, those trailing keys
		// move 0.001 earlier so both values stay on distinct frames. For example, a copy ending at
		// 10 followed by one starting at 10 turns the earlier key into 9.999.
		while (idx > 0)
		{
			idx--;

			if (dest[idx].frame != firstFrame)
				break;

			dest[idx] = dest[idx].Duplicate(dest[idx].frame - 0.001f);
		}

		foreach (Hermite key in keys)
		{
			Hermite newKey = key;

			if (frameOffset != 0f)
			{
				newKey = key.Duplicate(key.frame + frameOffset);
			}

			dest.Add(newKey);
		}
	}

	private static bool IsSameFlatKey(Hermite lhs, Hermite rhs)
	{
		return lhs.value == rhs.value && lhs.slope == 0f && rhs.slope == 0f;
	}

	/// <summary>
	/// Animation types without a case are never output.
	/// </summary>
	private static bool IsOutputTarget(AnimationType animType, AnimTag tag)
	{
		switch (animType)
		{
		case AnimationType.PaneSRT:
			return tag.outputPaneSRT;
		case AnimationType.Visibility:
			return tag.outputVisibility;
		case AnimationType.VertexColor:
			return tag.outputVertexColor;
		case AnimationType.MaterialColor:
			return tag.outputMaterialColor;
		case AnimationType.TextureSRT:
			return tag.outputTextureSRT;
		case AnimationType.TexturePattern:
			return tag.outputTexturePattern;
		case AnimationType.IndTextureSRT:
			return tag.outputIndTextureSRT;
		default:
			return false;
		}
	}

	/// <summary>
	/// The returned index is the slot in AnimTargetItem.targets: pane types use 0..2 and material
	/// types use 0..3. Unknown types throw ConversionException.
	/// </summary>
	private static Int32 getAnimationTypeInfo(AnimationType animType, out AnimContentType contentType)
	{
		switch (animType)
		{
		case AnimationType.PaneSRT:
			contentType = AnimContentType.Pane;
			return 0;
		case AnimationType.Visibility:
			contentType = AnimContentType.Pane;
			return 1;
		case AnimationType.VertexColor:
			contentType = AnimContentType.Pane;
			return 2;
		case AnimationType.MaterialColor:
			contentType = AnimContentType.Material;
			return 0;
		case AnimationType.TextureSRT:
			contentType = AnimContentType.Material;
			return 1;
		case AnimationType.TexturePattern:
			contentType = AnimContentType.Material;
			return 2;
		case AnimationType.IndTextureSRT:
			contentType = AnimContentType.Material;
			return 3;
		default:
			throw new ConversionException(String.Format(
				Resources.ErrorUnknownAnimationType, animType));
		}
	}

	/// <summary>
	/// Reads the index through the pane or material content enum; a pair with no match throws
	/// ArgumentException.
	/// </summary>
	public static AnimationType ToAnimationType(AnimContentType contentType, Int32 index)
	{
		switch (contentType)
		{
		case AnimContentType.Pane:
			switch ((PaneAnimContentType) index)
			{
			case PaneAnimContentType.PaneSRT:
				return AnimationType.PaneSRT;
			case PaneAnimContentType.Visibility:
				return AnimationType.Visibility;
			case PaneAnimContentType.VertexColor:
				return AnimationType.VertexColor;
			}
			break;

		case AnimContentType.Material:
			switch ((MaterialAnimContentType) index)
			{
			case MaterialAnimContentType.MaterialColor:
				return AnimationType.MaterialColor;
			case MaterialAnimContentType.TextureSRT:
				return AnimationType.TextureSRT;
			case MaterialAnimContentType.TexturePattern:
				return AnimationType.TexturePattern;
			case MaterialAnimContentType.IndTextureSRT:
				return AnimationType.IndTextureSRT;
			}
			break;
		}

		throw new ArgumentException("unknown AnimContentType.");
	}
}

/*
 * Validates and filters the animation data of a parsed layout document, then holds the result for
 * later conversion. The constructor checks the file name, the version and the body. It then prunes
 * the LAN list through FilterLan and FilterAnimContent. These rewrite nested arrays in place and
 * drop entries that end up empty. Animation tags are checked for name, frame range and group
 * names, and shares are stored as given. The getters expose these arrays, and CreateAnimTag builds
 * a default tag from the first kept LAN.
 */
using System.Collections.Generic;
using System.IO;
using VALLELIO.LayoutBinaryConverter.Properties;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;

internal class AnimationSet
{
    /// <summary>
    /// Taken unchanged from the document body, so it may be null.
    /// </summary>
    private AnimShare[] animShares;
    private AnimTag[] animTags;
    /// <summary>
    /// Null when the body has no LAN array or when every LAN is filtered out.
    /// </summary>
    private LAN[] lans;

    /// <summary>
    /// Throws ConversionException for an invalid file name, a null document, a missing body, or any
    /// invalid tag or animation target. skipVersionCheck bypasses only the version test.
    /// </summary>
    public AnimationSet( Document document, string fileName, bool skipVersionCheck )
    {
        if ( LayoutFileUtil.IsValidFileName( Path.GetFileNameWithoutExtension( fileName ) ) )
        {
            if ( document != null )
            {
                if ( !skipVersionCheck )
                {
                    LayoutUtil.ValidateVersion( document.version );
                }
                if ( document.body == null )
                {
                    throw new ConversionException(Resources.ErrorEmptyData);
                }
                if ( document.body.lan != null )
                {
                    List<LAN> list = new List<LAN>( document.body.lan.Length );
                    LAN[] lanArray = document.body.lan;
                    int index = 0;
                    while ( index < lanArray.Length )
                    {
                        LAN lan = lanArray[ index ];
                        // FilterLan can also shrink lan.animContent in place, so a kept LAN may no
                        // longer hold all of its original contents.
                        if ( FilterLan( lan ) )
                        {
                            list.Add( lan );
                        }
                        index++;
                    }
                    // If nothing was dropped, the original array is reused. If some entries were
                    // dropped, a compact copy is built. If all were dropped, lans stays null
                    // rather than becoming an empty array. An empty source array matches its count
                    // and is kept as it is.
                    if ( list.Count != document.body.lan.Length )
                    {
                        if ( list.Count > 0 )
                        {
                            this.lans = new LAN[ list.Count ];
                            list.CopyTo( this.lans );
                        }
                    }
                    else
                    {
                        this.lans = document.body.lan;
                    }
                }
                this.animTags = document.body.animTag;
                if ( this.animTags != null )
                {
                    int index = 0;
                    while ( index < this.animTags.Length )
                    {
                        AnimTag tag = this.animTags[ index ];
                        string tagName = tag.GetFileName();
                        // A null name fails here and never reaches IsValidFileName.
                        if ( tagName == null )
                        {
                            throw new ConversionException(string.Format( Resources.ErrorInvalidAnimSecTagName, tagName ));
                        }
                        if ( !LayoutFileUtil.IsValidFileName( tagName ) )
                        {
                            throw new ConversionException(string.Format( Resources.ErrorInvalidAnimSecTagName, tagName ));
                        }
                        // Runs before the group checks, so a bad frame range is reported ahead of
                        // a bad group name.
                        UpdateFrameSize(tag);
                        LayoutUtil.EnsureLength<GroupRef>( ref tag.group, 65535 );
                        // tag.group is passed by ref above and may be replaced, so it is read back
                        // only after the call.
                        GroupRef[] groups = tag.group;
                        int groupIndex = 0;
                        while ( groupIndex < groups.Length )
                        {
                            LayoutModel.ValidateGroupName( groups[ groupIndex ].name );
                            groupIndex++;
                        }
                        index++;
                    }
                }
                this.animShares = document.body.animShare;
            }
            else
            {
                throw new ConversionException(Resources.ErrorEmptyData);
            }
        }
        else
        {
            throw new ConversionException(string.Format( Resources.ErrorInvalidAnimationFileName, fileName ));
        }
    }

    /// <summary>
    /// Each getter returns the stored array itself, which may be null.
    /// </summary>
    public AnimShare[] GetAnimShares()
    {
        return this.animShares;
    }

    public AnimTag[] GetAnimTags()
    {
        return this.animTags;
    }

    public LAN[] GetLans()
    {
        return this.lans;
    }

    /// <summary>
    /// Copies the frame range and loop mode of the first kept LAN and gives the tag an empty group
    /// list. The range goes through UpdateFrameSize, so a range rejected there also throws here.
    /// </summary>
    public AnimTag CreateAnimTag()
    {
        AnimTag textureAnimationTag = new AnimTag();
        textureAnimationTag.startFrame = this.lans[ 0 ].convertStartFrame;
        textureAnimationTag.endFrame = this.lans[ 0 ].convertEndFrame;
        textureAnimationTag.animLoop = this.lans[ 0 ].animLoop;
        UpdateFrameSize(textureAnimationTag);
        textureAnimationTag.group = new GroupRef[ 0 ];
        return textureAnimationTag;
    }

    /// <summary>
    /// Looping ranges exclude the end frame: start 0 and end 60 give 60, and start equal to end
    /// throws. Other ranges include both ends: 0 to 60 gives 61, and 5 to 5 gives 1. A start after
    /// the end throws in either mode.
    /// </summary>
    private static void UpdateFrameSize( AnimTag tag )
    {
        if ( tag.animLoop == AnimLoopType.Loop )
        {
            if ( tag.startFrame < tag.endFrame )
            {
                tag.FrameSize = tag.endFrame - tag.startFrame;
            }
            else
            {
                throw new ConversionException(Resources.ErrorIncorrectFrameRange);
            }
        }
        else if ( tag.startFrame <= tag.endFrame )
        {
            tag.FrameSize = ( tag.endFrame - tag.startFrame ) + 1;
        }
        else
        {
            throw new ConversionException(Resources.ErrorIncorrectFrameRange);
        }
    }

    /// <summary>
    /// Returns whether the LAN is kept. A null content array drops it. An empty array is kept,
    /// because 0 filtered equals 0 original. Otherwise the array is replaced only when some
    /// contents were removed. When none survive, the LAN is dropped and its content is set to null.
    /// </summary>
    private static bool FilterLan( LAN lan )
    {
        if ( lan.animContent != null )
        {
            List<AnimContent> list = new List<AnimContent>( lan.animContent.Length );
            AnimContent[] animContentArray = lan.animContent;
            int index = 0;
            while ( index < animContentArray.Length )
            {
                AnimContent animation = animContentArray[ index ];
                if ( FilterAnimContent( animation ) )
                {
                    list.Add( animation );
                }
                index++;
            }
            if ( list.Count == lan.animContent.Length )
            {
                return true;
            }
            if ( list.Count > 0 )
            {
                lan.animContent = new AnimContent[ list.Count ];
                list.CopyTo( lan.animContent );
                return true;
            }
            lan.animContent = null;
        }
        return false;
    }

    /// <summary>
    /// Bounds are inclusive and depend on the enum's declared order.
    /// </summary>
    private static bool IsInRange( AnimTargetType type, AnimTargetType first, AnimTargetType last )
    {
        return ( first <= type ) && ( type <= last );
    }

    /// <summary>
    /// Returns whether any target survives, rewriting content.Items the same way FilterLan rewrites
    /// its array.
    /// </summary>
    private static bool FilterAnimContent( AnimContent content )
    {
        if ( content.Items != null )
        {
            List<AnimTarget> list = new List<AnimTarget>( content.Items.Length );
            AnimTarget[] itemArray = content.Items;
            int index = 0;
            while ( index < itemArray.Length )
            {
                AnimTarget target = itemArray[ index ];
                AnimTargetType animType = target.target;
                bool isValid;
                bool isObsolete = false;
                // Each target class accepts only its own type range. An unknown class or an
                // out-of-range type aborts the whole conversion instead of dropping the target.
                if ( target is AnimPaneSRTTarget )
                {
                    isValid = IsInRange( animType, AnimTargetType.TranslateX, AnimTargetType.SizeH );
                }
                else if ( target is AnimVisibilityTarget )
                {
                    isValid = animType == AnimTargetType.Visibility;
                }
                else if ( target is AnimVertexColorTarget )
                {
                    isValid = IsInRange( animType, AnimTargetType.LT_r, AnimTargetType.PaneAlpha );
                }
                else if ( target is AnimMaterialColorTarget )
                {
                    // Types in this first range pass validation but are flagged obsolete, so they
                    // are dropped below rather than rejected.
                    isObsolete = IsInRange( animType, AnimTargetType.MatColor0_r, AnimTargetType.TevColor1_b );
                    isValid = isObsolete || IsInRange( animType, AnimTargetType.BufferColor_r, AnimTargetType.TevKonst5_a );
                }
                else if ( target is AnimTexSRTTarget || target is AnimIndTexSRTTarget )
                {
                    isValid = IsInRange( animType, AnimTargetType.TranslateS, AnimTargetType.ScaleT );
                }
                else if ( target is AnimTexPatternTarget )
                {
                    isValid = animType == AnimTargetType.Image;
                }
                else
                {
                    throw new ConversionException(string.Format( Resources.ErrorInvalidAnimTarget, target ));
                }

                if ( !isValid )
                {
                    throw new ConversionException(string.Format( Resources.ErrorInvalidAnimTarget, target.target ));
                }
                // Targets without keys are also dropped silently.
                if ( !isObsolete && target.key != null )
                {
                    list.Add( target );
                }
                index++;
            }
            if ( list.Count == content.Items.Length )
            {
                return true;
            }
            if ( list.Count > 0 )
            {
                content.Items = new AnimTarget[ list.Count ];
                list.CopyTo( content.Items );
                return true;
            }
            content.Items = null;
        }
        return false;
    }
}

/*
 * Defines XmlSerializer classes for the intermediate sound-set format. A SoundSet holds one
 * heterogeneous Items list, and a StreamSound holds Parameters plus StreamSoundTrack items.
 * Tracks, wave archives and wave sounds each hold their own Parameters list. Each list is typed to
 * a base class, and the XmlArrayItem attributes on it bind each child element name to one concrete
 * class, so on reading the element name chooses the class created, and on writing the runtime type
 * chooses the name. XmlRoot names apply only when a class is serialized as the document root;
 * inside a list, the parent's XmlArrayItem name is used. XmlSoundSetFile adds a static check of a
 * reader against a platform.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate {
    /// <summary>
    /// XML リソースのうち Stream Sound のデータを表す XML オブジェクトです。
    /// </summary>
    [Serializable]
    [XmlRoot("StreamSound", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlStreamSound : XmlComponent, IXmlParameterProvider, IXmlComponentParent {
        /// <summary>
        /// Parameters を取得、設定します。
        /// </summary>
        [XmlArrayItem("Volume", Type = typeof(XmlVolumeParam))]
        [XmlArrayItem("Bool", Type = typeof(XmlBoolParam))]
        [XmlArrayItem("Int", Type = typeof(XmlIntParam))]
        [XmlArrayItem("String", Type = typeof(XmlStringParam))]
        [XmlArrayItem("Xml", Type = typeof(XmlXmlParam))]
        [XmlArrayItem("WaveEncoding", Type = typeof(XmlWaveEncodingParam))]
        [XmlArray("Parameters")]
        [XmlArrayItem("PanCurve", Type = typeof(XmlPanCurveParam))]
        [XmlArrayItem("PanMode", Type = typeof(XmlPanModeParam))]
        [XmlArrayItem("ItemReference", Type = typeof(XmlItemReferenceParam))]
        [XmlArrayItem("ActorPlayer", Type = typeof(XmlActorPlayerParam))]
        [XmlArrayItem("FilePath", Type = typeof(XmlFilePathParam))]
        [XmlArrayItem("PlayerPriority", Type = typeof(XmlPlayerPriorityParam))]
        [XmlArrayItem("PlayerReference", Type = typeof(XmlPlayerReferenceParam))]
        [XmlArrayItem("CTRParameter", Type = typeof(XmlCTRParam))]
        [XmlArrayItem("UserParameter", Type = typeof(XmlUserParameterParam))]
        [XmlArrayItem("Sound3D", Type = typeof(XmlSound3DParam))]
        [XmlArrayItem("ColorIndex", Type = typeof(XmlColorIndexParam))]
        [XmlArrayItem("Comment", Type = typeof(XmlCommentParam))]
        [XmlArrayItem("IsEnabled", Type = typeof(XmlIsEnabledParam))]
        [XmlArrayItem("Float", Type = typeof(XmlFloatParam))]
        [XmlArrayItem("Uint", Type = typeof(XmlUintParam))]
        [XmlArrayItem("Ulong", Type = typeof(XmlUlongParam))]
        public List<XmlParameter> Parameters {
            // Wrapped in a Parameters element; for example, a Volume child becomes an
            // XmlVolumeParam and an Int child becomes an XmlIntParam. Pan is not bound here,
            // although the track list binds it, so the same parameter kind can be allowed under
            // one owner and not another. An item whose runtime type is missing from these
            // attributes cannot be serialized.
            get;
            set;
        }

        /// <summary>
        /// Items を取得、設定します。
        /// </summary>
        [XmlArrayItem("StreamSoundTrack", Type = typeof(XmlStreamSoundTrack))]
        [XmlArray("Items")]
        public List<XmlComponent> Items {
            // Only StreamSoundTrack elements are bound, so tracks nest under Items while the
            // stream sound's own settings stay in Parameters.
            get;
            // Neither list has an initializer, so a newly constructed object holds null until a
            // list is assigned.
            set;
        }
    }

    /// <summary>
    /// XML リソースのうち SoundSet のデータを表す XML オブジェクトです。
    /// </summary>
    [Serializable]
    [XmlRoot("SoundSet", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlSoundSet : XmlComponent, IXmlComponentParent {
        /// <summary>
        /// SoundSetItemFolders を取得、設定します。
        /// </summary>
        [XmlArrayItem("WaveArchive", Type = typeof(XmlWaveArchive))]
        [XmlArrayItem("Player", Type = typeof(XmlPlayer))]
        [XmlArrayItem("Group", Type = typeof(XmlGroup))]
        [XmlArray("Items")]
        [XmlArrayItem("SoundSetItemFolder", Type = typeof(XmlSoundSetItemFolder))]
        [XmlArrayItem("StreamSound", Type = typeof(XmlStreamSound))]
        [XmlArrayItem("WaveSound", Type = typeof(XmlWaveSound))]
        [XmlArrayItem("SequenceSound", Type = typeof(XmlSequenceSound))]
        [XmlArrayItem("SoundSetBank", Type = typeof(XmlSoundSetBank))]
        public List<XmlComponent> Items {
            // Folders, the three sound kinds, banks, wave archives, players and groups share one
            // list, and they are written in list order.
            get;
            set;
        }
    }

    /// <summary>
    /// Stream Sound トラックの XML オブジェクトです。
    /// </summary>
    [Serializable]
    public class XmlStreamSoundTrack : XmlComponent, IXmlParameterProvider {
        /// <summary>
        /// Parameters を取得、設定します。
        /// </summary>
        [XmlArrayItem("ItemReference", Type = typeof(XmlItemReferenceParam))]
        [XmlArrayItem("WaveEncoding", Type = typeof(XmlWaveEncodingParam))]
        [XmlArrayItem("Xml", Type = typeof(XmlXmlParam))]
        [XmlArray("Parameters")]
        [XmlArrayItem("FilePath", Type = typeof(XmlFilePathParam))]
        [XmlArrayItem("Pan", Type = typeof(XmlPanParam))]
        [XmlArrayItem("Volume", Type = typeof(XmlVolumeParam))]
        [XmlArrayItem("ColorIndex", Type = typeof(XmlColorIndexParam))]
        [XmlArrayItem("Comment", Type = typeof(XmlCommentParam))]
        [XmlArrayItem("IsEnabled", Type = typeof(XmlIsEnabledParam))]
        [XmlArrayItem("Bool", Type = typeof(XmlBoolParam))]
        [XmlArrayItem("Float", Type = typeof(XmlFloatParam))]
        [XmlArrayItem("Int", Type = typeof(XmlIntParam))]
        [XmlArrayItem("String", Type = typeof(XmlStringParam))]
        [XmlArrayItem("Uint", Type = typeof(XmlUintParam))]
        [XmlArrayItem("Ulong", Type = typeof(XmlUlongParam))]
        public List<XmlParameter> Parameters {
            // Binds Pan but none of the player, pan-curve, pan-mode, 3D, CTRParameter or
            // UserParameter kinds that the stream sound list binds.
            get;
            set;
        }
    }

    /// <summary>
    /// XML リソースのうち Wave Archive のデータを表す XML オブジェクトです。
    /// </summary>
    [Serializable]
    [XmlRoot("WaveArchive", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlWaveArchive : XmlComponent, IXmlParameterProvider {
        /// <summary>
        /// Parameters を取得、設定します。
        /// </summary>
        [XmlArrayItem("WaveArchiveLoadType", Type = typeof(XmlWaveArchiveLoadTypeParam))]
        [XmlArrayItem("Ulong", Type = typeof(XmlUlongParam))]
        [XmlArrayItem("Uint", Type = typeof(XmlUintParam))]
        [XmlArrayItem("Comment", Type = typeof(XmlCommentParam))]
        [XmlArrayItem("ItemReference", Type = typeof(XmlItemReferenceParam))]
        [XmlArrayItem("Bool", Type = typeof(XmlBoolParam))]
        [XmlArray("Parameters")]
        [XmlArrayItem("ColorIndex", Type = typeof(XmlColorIndexParam))]
        [XmlArrayItem("IsEnabled", Type = typeof(XmlIsEnabledParam))]
        [XmlArrayItem("String", Type = typeof(XmlStringParam))]
        [XmlArrayItem("Xml", Type = typeof(XmlXmlParam))]
        [XmlArrayItem("Int", Type = typeof(XmlIntParam))]
        [XmlArrayItem("Float", Type = typeof(XmlFloatParam))]
        public List<XmlParameter> Parameters {
            // Binds WaveArchiveLoadType, which no other list here binds, and no Volume. Apart from
            // that, it uses only the plain value kinds plus Comment, ColorIndex, IsEnabled and
            // ItemReference.
            get;
            set;
        }
    }

    /// <summary>
    /// XML リソースのうち Wave Sound のデータを表す XML オブジェクトです。
    /// </summary>
    [Serializable]
    [XmlRoot("WaveSound", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlWaveSound : XmlComponent, IXmlParameterProvider {
        /// <summary>
        /// Parameters を取得、設定します。
        /// </summary>
        [XmlArrayItem("Xml", Type = typeof(XmlXmlParam))]
        [XmlArrayItem("PanCurve", Type = typeof(XmlPanCurveParam))]
        [XmlArrayItem("Ulong", Type = typeof(XmlUlongParam))]
        [XmlArrayItem("Pitch", Type = typeof(XmlPitchParam))]
        [XmlArrayItem("String", Type = typeof(XmlStringParam))]
        [XmlArrayItem("EnvelopeRelease", Type = typeof(XmlEnvelopeReleaseParam))]
        [XmlArrayItem("SurroundPan", Type = typeof(XmlSurroundPanParam))]
        [XmlArrayItem("WaveArchiveReference", Type = typeof(XmlWaveArchiveReferenceParam))]
        [XmlArrayItem("Sound3D", Type = typeof(XmlSound3DParam))]
        [XmlArrayItem("ColorIndex", Type = typeof(XmlColorIndexParam))]
        [XmlArrayItem("PlayerPriority", Type = typeof(XmlPlayerPriorityParam))]
        [XmlArrayItem("PlayerReference", Type = typeof(XmlPlayerReferenceParam))]
        [XmlArrayItem("ItemReference", Type = typeof(XmlItemReferenceParam))]
        [XmlArray("Parameters")]
        [XmlArrayItem("ChannelPriority", Type = typeof(XmlChannelPriorityParam))]
        [XmlArrayItem("Pan", Type = typeof(XmlPanParam))]
        [XmlArrayItem("PanMode", Type = typeof(XmlPanModeParam))]
        [XmlArrayItem("Uint", Type = typeof(XmlUintParam))]
        [XmlArrayItem("ReleasePriorityFixed", Type = typeof(XmlReleasePriorityFixedParam))]
        [XmlArrayItem("Sends", Type = typeof(XmlSendsParam))]
        [XmlArrayItem("WaveEncoding", Type = typeof(XmlWaveEncodingParam))]
        [XmlArrayItem("ActorPlayer", Type = typeof(XmlActorPlayerParam))]
        [XmlArrayItem("FilePath", Type = typeof(XmlFilePathParam))]
        [XmlArrayItem("Volume", Type = typeof(XmlVolumeParam))]
        [XmlArrayItem("CTRParameter", Type = typeof(XmlCTRParam))]
        [XmlArrayItem("UserParameter", Type = typeof(XmlUserParameterParam))]
        [XmlArrayItem("Comment", Type = typeof(XmlCommentParam))]
        [XmlArrayItem("IsEnabled", Type = typeof(XmlIsEnabledParam))]
        [XmlArrayItem("Bool", Type = typeof(XmlBoolParam))]
        [XmlArrayItem("Float", Type = typeof(XmlFloatParam))]
        [XmlArrayItem("Int", Type = typeof(XmlIntParam))]
        public List<XmlParameter> Parameters {
            // Binds every kind the stream sound list binds, plus Pitch, Pan, SurroundPan,
            // EnvelopeRelease, ChannelPriority, ReleasePriorityFixed, Sends and
            // WaveArchiveReference. A new parameter class must be added here and to each other
            // owner that should accept it.
            get;
            set;
        }
    }

    /// <summary>
    /// Sound Set XMLファイルの仕様を明記するデータを表す XML オブジェクトです。
    /// </summary>
    [Serializable]
    [XmlRoot("SoundSet", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public sealed class XmlSoundSetFile : XmlCommonFileRoot<XmlSoundSetFileBody> {
        /// <summary>
        /// Matches the XmlRoot name above and is passed to the inherited check in two argument
        /// positions.
        /// </summary>
        private const string ElementName = "SoundSet";

        /// <summary>
        /// ファイルが指定したプラットフォーム用のファイルかどうかを検証します。
        /// </summary>
        public static void Validate(XmlReader reader, string platform) {
            // Both arguments go through Ensure.Argument.NotNull before the inherited overload is
            // reached.
            Ensure.Argument.NotNull(reader);
            Ensure.Argument.NotNull(platform);

            // Hands the reader, SoundSet as both the second and fourth arguments, and the platform
            // to the XmlCommonFileRoot overload, where the actual check lives.
            Validate(reader, ElementName, platform, ElementName);
        }
    }
}

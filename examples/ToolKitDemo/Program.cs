/*
 * Demo that quantizes a three-key Hermite curve and prints both curves evaluated at sample frames.
 * It then prints the bytes the kit's binarizers produce for the quantized curve, for a clip
 * animating with it and for a two-node tree. Finally it round-trips a Pose through an XML file in
 * the temp folder. All output goes to the console, and the file is left in place.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Binary;
using BraraTia.ToolDevelopmentKit.Logs;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;
using BraraTia.ToolDevelopmentKit.Xml;

public static class Program
{
    /// <summary>
    /// Tree node for the reflection binarizer: Position's Vector3 is among the extra primitives
    /// registered in BinarizeUtil, and Child links to a further Node.
    /// </summary>
    public class Node
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Vector3 Position { get; set; }
        public Node Child { get; set; }
    }

    /// <summary>
    /// Holds only the Xml types, so XmlSerializer writes their components as attributes.
    /// </summary>
    public class Pose
    {
        public Vector3Xml Pivot { get; set; }
        public Matrix34Xml Matrix { get; set; }
        public TransformXml Transform { get; set; }
    }

    static void Main()
    {
        // Animation: a Hermite curve rising to 10 at frame 10 and settling at 4 at frame 20.
        var segment = new HermiteFloatSegment();
        segment.Keys.Add(new HermiteFloatKey(0, 0, 0, 0));
        segment.Keys.Add(new HermiteFloatKey(10, 10, 0.5f, 0.5f));
        segment.Keys.Add(new HermiteFloatKey(20, 4, 0, 0));
        var curve = new SegmentsFloatCurve();
        curve.Segments.Add(segment);
        Console.WriteLine("Curve {0}, frames {1}-{2}", curve, curve.StartFrame, curve.EndFrame);

        // The arguments go to Quantizer.Tolerance.ForScaleTranslate as they stand, and the result
        // then drives Quantize.
        var tolerance = Quantizer.Tolerance.ForScaleTranslate(7, AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_1);
        var quantized = new Quantizer().Quantize(curve, tolerance);
        var logger = new Logger();
        // Attached before OutputInfo runs, so every log from it reaches the console with its
        // level.
        logger.AllLogListener += (log, level) => Console.WriteLine("{0}: {1}", level, log.Message);
        Quantizer.OutputInfo(logger, "Quantized key format", quantized);
        // Frame 25 lies past the last key at 20, so the row shows how each curve answers beyond
        // its keys.
        foreach (var frame in new[] { 0f, 2.5f, 5f, 10f, 15f, 20f, 25f })
        {
            Console.WriteLine("  frame {0,4}: curve {1,9:F5}  quantized {2,9:F5}", frame, curve.Evaluate(frame), quantized.Evaluate(frame));
        }

        // ObjectBinarization: the quantized curve through the kit's binary writers, then a small
        // object tree through the reflection-driven binarizer.
        var exporter = new BinaryExporter();
        // Setup runs on the exporter before its Binarizer writes anything.
        ToolDevelopmentKitBinarizerBuilder.Setup(exporter);
        Console.WriteLine("Curve binary:  {0}", BitConverter.ToString(exporter.Binarizer.ToBytes(quantized)));

        var clip = new AnimationDataBinary { Name = "Walk", TargetAnimationGroupName = "SkeletalAnimation", FrameSize = 20 };
        var track = new TransformAnimation { Translate = new Vector3Animation { YCurve = quantized } };
        // OwnerAnimation points back at the clip that holds this entry; the member path is passed
        // along as text.
        clip.MemberAnimationDataSet.Add(new MemberAnimationDataBinary { OwnerAnimation = clip, Path = "Skeleton.Bones[\"Hip\"].Transform", Animation = track });
        Console.WriteLine("Clip binary:   {0}", BitConverter.ToString(exporter.Binarizer.ToBytes(clip)));

        // The leaf's Child stays null, so the tree has two nodes.
        var root = new Node { Id = 1, Name = "root", Position = new Vector3(1, 2, 3), Child = new Node { Id = 2, Name = "leaf", Position = new Vector3(0, 0, -1) } };
        Console.WriteLine("Object binary: {0}", BitConverter.ToString(new ObjectBinarizer().ToBytes(root)));

        // Xml: a pose written to a file and read back. A plain XmlSerializer is used because
        // XmlUtility scans every type of the kit, which fails under Mono on its WPF types.
        var pose = new Pose { Pivot = new Vector3Xml(0.5f, 0, 0), Matrix = new Matrix34Xml(), Transform = new TransformXml() };
        // Matrix34Xml starts with all components at 0, so the diagonal is set to 1 and M03 to 7
        // here.
        pose.Matrix.M00 = pose.Matrix.M11 = pose.Matrix.M22 = 1; pose.Matrix.M03 = 7;
        // Replaces the constructor's Translate instance; Rotate keeps its instance and changes
        // only Z, and Scale stays (1, 1, 1).
        pose.Transform.Translate = new Vector3Xml(1, 2, 3);
        pose.Transform.Rotate.Z = 1.5f;
        // A fixed name in the temp folder, so each run overwrites the previous file.
        var path = Path.Combine(Path.GetTempPath(), "ToolKitDemoPose.xml");
        var serializer = new XmlSerializer(typeof(Pose));
        using (var writer = new StreamWriter(path)) { serializer.Serialize(writer, pose); }
        Console.WriteLine(XmlUtility.Indent(File.ReadAllText(path)));
        Pose back;
        // Deserialization runs the parameterless constructors first, then sets each attribute and
        // element found in the file.
        using (var reader = new StreamReader(path)) { back = (Pose)serializer.Deserialize(reader); }
        // Scale X prints 1: it was written with the default scale and read back.
        Console.WriteLine("Read back: pivot X {0}, matrix M03 {1}, translate ({2}, {3}, {4}), rotate Z {5}, scale X {6}",
            back.Pivot.X, back.Matrix.M03, back.Transform.Translate.X, back.Transform.Translate.Y, back.Transform.Translate.Z,
            back.Transform.Rotate.Z, back.Transform.Scale.X);
    }
}

/*
 * Fills the list returned by the wave archive's GetItemOutputTargets with each item's output
 * target, adding each distinct target once; an item with no target throws an exception.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveArchiveFileOptimizer : ComponentProcessor<SoundArchiveContext, BraraTia.SoundFoundation.Projects.WaveArchive>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, BraraTia.SoundFoundation.Projects.WaveArchive component)
        {
            var targetList = component.GetItemOutputTargets();
            foreach (var item in component.GetItems())
            {
                var output = item.GetOutputTarget();
                if (output == null)
                {
                    throw new System.Exception("internal error : outputTarget not found.");
                }
                // Targets already in the list, from earlier items or present beforehand, are
                // skipped, so two items sharing one target add it only once.
                if (targetList.Contains(output))
                    continue;

                targetList.Add(output);
            }
        }
    }
}

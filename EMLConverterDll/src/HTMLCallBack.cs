/*
 * Decides, for Aspose.Words while it loads a document, which external resources to fetch. Images
 * load normally unless ConstantsDll.iECCheck is 0, and every non-image resource is skipped.
 */
using Aspose.Words.Loading;
using Aspose.Words.Loading;

namespace EMLConverter
{
    public class HTMLCallBack : IResourceLoadingCallback
    {
        public HTMLCallBack()
        {
        }

        /// <summary>
        /// Default hands the image to Aspose's normal loading; Skip leaves it out of the document.
        /// </summary>
        public ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args)
        {
            if (args.ResourceType == ResourceType.Image)
            {
                if (0 == ConstantsDll.iECCheck)
                {
                    return ResourceLoadingAction.Skip;
                }
                else
                {
                    return ResourceLoadingAction.Default;
                }
            }
            else
            {
                return ResourceLoadingAction.Skip;
            }
        }
    }
}

/*
 * Declares a resolver for one named content kind. It checks versions through a predicate, takes a
 * set of updaters and turns an XML sub-document into content.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlContentResolver
    {
        Predicate<string> ValidVersionCheckHandler {
            get; set;
        }
        string TargetContentName {
            get; set;
        }

        void InitializeUpdaters( IXmlContentUpdater[] contentUpdaterSet );
        IXmlContent Resolve( string name , string xmlSubDocument );
    }
}

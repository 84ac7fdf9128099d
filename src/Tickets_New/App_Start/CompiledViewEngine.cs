/*
 * Serves the MVC views that are compiled into this assembly as classes, so no view files are read
 * from disk. On construction it indexes every type carrying a PageVirtualPath attribute by that
 * path. MVC's base engine probes its location formats through FileExists, and a hit yields a
 * CompiledView that holds only the path. On Render, that view creates a fresh page instance and
 * wires it back to the engine as its IVirtualPathFactory. The page can then find its Layout page
 * through the same index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.WebPages;

namespace Tickets_New
{
    // Finds the views compiled into this assembly by the path in their PageVirtualPath attribute,
    // for MVC and, as the pages' IVirtualPathFactory, for their Layout.
    public class CompiledViewEngine : VirtualPathProviderViewEngine, IVirtualPathFactory
    {
        /// <summary>
        /// Built once per engine from every type in this assembly with the attribute, and matched
        /// case-insensitively. ToDictionary throws if two views claim the same virtual path.
        /// </summary>
        private readonly Dictionary<string, Type> views = typeof(CompiledViewEngine).Assembly.GetTypes()
            .Where(t => t.GetCustomAttribute<PageVirtualPathAttribute>() != null)
            .ToDictionary(t => t.GetCustomAttribute<PageVirtualPathAttribute>().VirtualPath, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// {0} is the view name and {1} the controller name, so Dashboard on Tickets is probed as
        /// ~/Views/Tickets/Dashboard.cshtml, then ~/Views/Shared/Dashboard.cshtml. Views, partials
        /// and masters share the one list.
        /// </summary>
        public CompiledViewEngine()
        {
            ViewLocationFormats = PartialViewLocationFormats = MasterLocationFormats =
                new[] { "~/Views/{1}/{0}.cshtml", "~/Views/Shared/{0}.cshtml" };
        }

        /// <summary>
        /// WebPages calls this through IVirtualPathFactory when a page names a Layout, so only
        /// compiled pages count as existing.
        /// </summary>
        public bool Exists(string virtualPath)
        {
            return views.ContainsKey(virtualPath);
        }

        /// <summary>
        /// Returns a new instance on every call. A path that is not in the index throws
        /// KeyNotFoundException, so callers should check Exists first.
        /// </summary>
        public object CreateInstance(string virtualPath)
        {
            return Activator.CreateInstance(views[virtualPath]);
        }

        /// <summary>
        /// The base engine's location probing goes through here, which makes the compiled index the
        /// only source of views.
        /// </summary>
        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            return Exists(virtualPath);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            return new CompiledView(this, partialPath);
        }

        /// <summary>
        /// masterPath is ignored, because each page picks its layout itself through its Layout
        /// property.
        /// </summary>
        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return new CompiledView(this, viewPath);
        }

        private class CompiledView : IView
        {
            private readonly CompiledViewEngine engine;
            private readonly string path;

            public CompiledView(CompiledViewEngine engine, string path)
            {
                this.engine = engine;
                this.path = path;
            }

            /// <summary>
            /// The order of the steps matters: InitHelpers builds the Html, Url and Ajax helpers
            /// from ViewContext, so ViewContext has to be set first. The VirtualPathFactory must
            /// also be set before execution so that the Layout path resolves to a compiled page.
            /// ExecutePageHierarchy runs the page first and then its layout.
            /// </summary>
            public void Render(ViewContext viewContext, TextWriter writer)
            {
                var page = (WebViewPage)engine.CreateInstance(path);
                page.VirtualPath = path;
                page.VirtualPathFactory = engine;
                page.ViewContext = viewContext;
                page.ViewData = viewContext.ViewData;
                page.InitHelpers();
                page.ExecutePageHierarchy(new WebPageContext(viewContext.HttpContext, null, null), writer, null);
            }
        }
    }
}

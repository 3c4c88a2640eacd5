/*
 * Converts a component to and from XML. The element holds a properties element followed by the
 * capsule content that CapsuleSerializer writes into it. Reading builds a component named "temp",
 * hands any properties element to InitComponentFromPropertiesElem, then lets CapsuleSerializer
 * fill the component from the same element.
 */
using System.Xml.Linq;

using VenUtils.ExtensionMethods;

namespace GarveRo.Serial
{
	internal static class ComponentSerializer
	{
		public static XElement ComponentToElement( VComponent component )
		{
			XElement r = new XElement( Names.Component_El );
            r.Add( ComponentToPropertiesElem( component ) );
            CapsuleSerializer.StoreCapsuleInElement( component , r );

            return r;
		}

        public static VComponent MakeComponentFromElement( XElement elem )
        {
            VComponent r = new VComponent( "temp" );

            XElement propsEl = elem.Element( Names.Properties_El );
            if( propsEl != null ) {
                InitComponentFromPropertiesElem( propsEl , r );
            }

            // Capsule content is read after the properties, in the same order it was written.
            CapsuleSerializer.InitCapsuleFromElement( elem , r );
             
            return r;
        }

        //------------------------------------------------------------------

        private static XElement ComponentToPropertiesElem( VComponent component )
        {
            XElement r = new XElement( Names.Properties_El );

            return r;
        }

        private static void InitComponentFromPropertiesElem( XElement propsEl , VComponent component )
        {
        }

	} // end ComponentSerializer class

} // end namespace

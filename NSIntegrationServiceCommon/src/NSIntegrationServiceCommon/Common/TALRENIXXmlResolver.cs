/*
 * Resolves schema references during XML reading so that http locations are served from a local
 * copy under Base. File URIs pass through unchanged, http URIs are mapped to a path under Base
 * that must already exist, and any other scheme raises InvalidSchemeType. A null result from the
 * base resolver is returned as null.
 */
using System;
using System.Xml;
using System.IO;

namespace NSIntegrationServiceCommon.Common
{
    
    public class TALRENIXXmlResolver : XmlUrlResolver
	{
		string _base;
		public TALRENIXXmlResolver(string _base)
		{
			this._base = _base;
		}
		public string Base
		{
			get{return _base;}
		}

		public override Uri ResolveUri(Uri baseUri, string relativeUri)
		{
			Uri retVal = base.ResolveUri(baseUri, relativeUri);
			string filePath = "";

			if (retVal != null)
			{
				switch (retVal.Scheme)
				{
                    case "file":
                        return retVal; // do nothing

                    case "http":
						filePath = Base + retVal.AbsolutePath.Replace('/', Path.DirectorySeparatorChar);
						filePath = filePath.Replace("\\\\", "\\");

						if (!File.Exists(filePath))
						{
                            throw new ApplicationException(
                                string.Format("The local cached schema file is not found: {0}", filePath));
						}
						break;

					default:
						throw new InvalidSchemeType(retVal.Scheme);
				}

				// Enable the return value to point to a local cached file. 
				filePath = "file://" + filePath.Replace("\\", "/");
				retVal = new Uri(filePath);
			}

			return retVal;
		}
	}


    public class InvalidSchemeType : System.ApplicationException
    {
        public InvalidSchemeType(string uriSchema) 
            : base(string.Format("Unsupported scheme: '{0}'. " +
                    "The EvlalioXmlResolver class support only the 'http://' and 'file://' " +
                    "schema location", uriSchema)) 
        {}    
    }

}

// STAND-IN: IIS's Windows authentication can't be had here, and Mono's WCF never sets ServiceSecurityContext.Current.
// This endpoint behavior, added by the external service's self-host, stands in for that sign-in: a call carrying
// HTTP Basic credentials gets a ServiceSecurityContext for the user named (the password is not checked); a call
// without gets none. It is not part of the product.
using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.Reflection;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;

namespace NavisionStatIntegrationService
{
    public class WindowsAuthenticationStandIn : IEndpointBehavior, IDispatchMessageInspector
    {
        // Mono's static field behind ServiceSecurityContext.Current, and the context's identity
        private static readonly FieldInfo Current = typeof(ServiceSecurityContext).GetField("current", BindingFlags.Static | BindingFlags.NonPublic);
        private static readonly FieldInfo PrimaryIdentity = typeof(ServiceSecurityContext).GetField("primary_identity", BindingFlags.Instance | BindingFlags.NonPublic);

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object property;
            string authorization = request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property)
                ? ((HttpRequestMessageProperty)property).Headers["Authorization"] : null;
            ServiceSecurityContext context = null;
            if (authorization != null && authorization.StartsWith("Basic "))
            {
                string userName = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(':')[0];
                context = new ServiceSecurityContext(new ReadOnlyCollection<IAuthorizationPolicy>(new IAuthorizationPolicy[0]));
                // The identity is a GenericIdentity of type "Basic", where IIS Windows
                // authentication gives a WindowsIdentity checked by Windows.
                PrimaryIdentity.SetValue(context, new GenericIdentity(userName, "Basic"));
            }
            Current.SetValue(null, context);
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            Current.SetValue(null, null);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}

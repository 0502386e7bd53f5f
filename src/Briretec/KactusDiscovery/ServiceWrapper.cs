/*
 * Builds a WCF client channel for contract T over net.tcp, with security turned off, and exposes
 * it through Channel.
 */
namespace KactusDiscovery
{
    using System;


    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(string server, string port)
        {
            System.ServiceModel.NetTcpBinding binding = new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None);
            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.tcp://" + server + ":" + port + "/" + typeof(T).Name);
            this.channel = new System.ServiceModel.ChannelFactory<T>(binding, address).CreateChannel();
        }

        public T Channel
        {
            get { return this.channel; }
        }
    }
}

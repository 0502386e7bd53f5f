/*
 * Forwards each call from a COM client to a WCF service channel. Along the way it converts COM
 * variants such as DBNull or a bare object into the object[] shapes the service contract expects,
 * and turns every failure into a COMException. Set_Appserver must run first because it records
 * server and port and builds the channel; ProgramLogin then records the login payload.
 * InicializaServer uses those stored values to rebuild the channel and log in again. Some methods
 * do that and retry once after a CommunicationException or TimeoutException, while the rest fail
 * with the inactivity message. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KBiHvintBD.ServiceReference;



namespace KBiHvintBD
{
    /// <summary>
    /// COM dispatch interface for the operations that sit beside Midas.IAppServer. COM clients
    /// identify it by this GUID, so changing the GUID or reordering members changes the interface
    /// they see.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("5E0C0B43-E783-44C6-97B0-EC0324702E9F")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IKBiHvint
    {
        void Set_Appserver(String pStServidor, String pStPuerto);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }

    /// <summary>
    /// COM clients create the class by this ProgId. AutoDual generates a dual interface from its
    /// public members, including the Midas.IAppServer ones.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("31CB889F-2D7E-4AA0-BA26-E366A202E8E4")]
    [System.Runtime.InteropServices.ProgId("KBiHvintBD.KBiHvint")]
    [System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class KBiHvint : IKBiHvint, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Channel proxy for every call. It is null until Set_Appserver runs, and each
        /// Set_Appserver replaces it without closing the previous one.
        /// </summary>
        private KBiHvintBD.ServiceReference.IKBiHvintWCF com;
        /// <summary>
        /// Appended to the COMException text when a communication failure or timeout is not
        /// retried.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Last payload given to ProgramLogin, kept so InicializaServer can replay the same login
        /// after reconnecting.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Out targets for the replayed login in InicializaServer; only g_Txterror is read back, to
        /// build the exception text.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver, reused by InicializaServer to build a fresh
        /// channel.
        /// </summary>
        private String g_Servidor;
        private String g_Puerto;

        /// <summary>
        /// Leaves com null, so a call before Set_Appserver hits a NullReferenceException, which the
        /// general catch turns into a COMException.
        /// </summary>
        public KBiHvint()
        {
            
        }


        /// <summary>
        /// Rebuilds the channel from the stored server and port, then replays the stored login.
        /// Order matters: the login must go over the new channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_Servidor,this.g_Puerto);
            // ProgramLogin reports communication and timeout failures as return value 1 with the
            // text in g_Txterror, and this converts that into a COMException. Any other return
            // value counts as success.
            if ((this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)){ 
                throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
            }
        }

        /// <summary>
        /// Metodo AS_ApplyUpdates.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
             // A null result from the service is replaced by DBNull.Value, which COM interop
             // delivers as a null variant rather than an empty one.
             Object vRetorno;
            try
            {
            vRetorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,ref OwnerData);
            if (vRetorno == null){
                return DBNull.Value;
            }else{
                return vRetorno;}
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and retries the update once. The retry runs inside the catch block,
                // so if it fails its exception escapes as thrown instead of being wrapped.
                this.InicializaServer();
                vRetorno =this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,ref OwnerData);
                  if (vRetorno == null){
                      return DBNull.Value;
                  }else{
                      return vRetorno;}
            }
                catch (System.TimeoutException e)
            {
                // A timeout gets the same reconnect and single retry as a communication failure.
                this.InicializaServer();
                vRetorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,ref OwnerData);
                if (vRetorno == null){
                    return DBNull.Value; 
                }else{
                    return vRetorno;
                }
            }
                catch (System.Exception e)
            {
                // The exception type name is prepended to the message with no separator.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Metodo AS_GetRecords.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            CommandText = "";
            // A DBNull Params becomes "" so that the next step wraps it as the one-element array
            // {""}.
            if (Params is System.DBNull){
                Params = "";
            }
             Object vRetorno;
             object[] vparams=null;
            // An object array is sent as is, and any other value is wrapped in a one-element
            // array. For example, Params = 5 is sent as {5}, and DBNull is sent as {""}.
            if (Params is Object[] && !(Params is System.DBNull)){
                vparams = (Object[])Params;
            }else{
                vparams = new Object[] { Params };
            }
            try
            {
                vRetorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams,ref OwnerData);
                // Params is reset to "" after the call, so anything the service wrote back into
                // vparams does not reach the caller.
                Params = "";
                return vRetorno;
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
                {
                    // Reconnects and retries once with the same wrapped parameters; a failure in
                    // the retry escapes unwrapped.
                    InicializaServer();
                    vRetorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams, ref OwnerData);
                    Params = "";
                    return vRetorno;
                }
                catch (System.TimeoutException e)
                {
                    // Timeouts are retried the same way as communication failures.
                    InicializaServer();
                    vRetorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams, ref OwnerData);
                    Params = "";
                    return vRetorno;
                }
                catch (System.Exception e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
                }
        }

        /// <summary>
        /// Metodo AS_DataRequest.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vDataIN;
            // Anything other than DBNull is cast to object[]. This happens before the try, so a
            // non-array value throws InvalidCastException straight to the caller.
            if (!(Data is System.DBNull))
            {
                vDataIN =(Object[]) Data;
            }
            else
            {
                // DBNull is sent as the one-element array {""}.
                vDataIN = new Object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, vDataIN);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // Only communication failures are retried here, once after reconnecting. A timeout
                // goes to the next catch and is reported with the inactivity message.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, vDataIN);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
         }

        /// <summary>
        /// Metodo AS_GetProviderNames.
        /// </summary>
        public object AS_GetProviderNames() 
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and asks again once. Timeouts are not retried in this method.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
          }

        /// <summary>
        /// Metodo AS_GetParams.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData) 
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and retries once; OwnerData is passed by reference again, so the
                // retry sees any value the first attempt left in it.
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
          }

        /// <summary>
        /// Metodo AS_RowRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and retries once on communication failure; timeouts are reported, not
                // retried.
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
         }

        /// <summary>
        /// Metodo AS_Execute.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
                catch (System.Exception e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
                }
        }

   
        /// <summary>
        /// Stores server and port before building the channel so that InicializaServer can later
        /// rebuild it with the same values.
        /// </summary>
        public void Set_Appserver(String pStServidor, String pStPuerto)
        {
            this.g_Servidor = pStServidor;
            this.g_Puerto = pStPuerto;
            // Only the Channel from the ServiceWrapper is kept; the wrapper itself is not stored.
            this.com = new KactusDiscovery.ServiceWrapper<KBiHvintBD.ServiceReference.IKBiHvintWCF>(pStServidor, pStPuerto).Channel;
        }
     
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        public int ProgramLogin(Object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // Stored before the call, so the payload InicializaServer replays is the one from
                // the latest attempt, even if that attempt failed.
                this.g_data_in = p_data_in;

                // The COM payload must be an object array. Any other type throws
                // InvalidCastException, which the general catch turns into a COMException.
                Object[] vDataIn = (Object[])p_data_in;
                Object[] vDataout;
                 int returnValue= this.com.ProgramLogin(vDataIn, out vDataout, out p_txtError);
                 p_data_out = vDataout;
                 return returnValue;
            }
                catch (System.ServiceModel.FaultException e)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    // Communication failures and timeouts are returned as code 1 with the message
                    // in p_txtError, not thrown. InicializaServer depends on this convention to
                    // detect a failed re-login.
                    p_data_out = 0;
                    p_txtError = e.Message;
                    return 1;
                }
                catch (System.TimeoutException e)
                {
                    p_data_out = 0;
                    p_txtError = e.Message;
                    return 1;
                }
                catch (System.Exception e)
                {
                    // Unlike the other methods, the type name is not prepended here; only the
                    // message is passed on.
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] vDataIN;
            // DBNull input is sent as the one-element array {""}, matching AS_DataRequest.
            if (pDataIN is DBNull)
            {
                vDataIN = new Object[] { "" };
            }
            else
            {
                // Any other non-array input throws InvalidCastException inside the try, which
                // surfaces as a COMException with the type name.
                vDataIN = (Object[])pDataIN;
            }
            try
            {
                Object[] vDataOUT;
                int returnValue = this.com.Generic(vDataIN, out vDataOUT);
                pDataOUT = vDataOUT;
                return returnValue;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Generic never reconnects; a dropped channel or timeout is reported with the
                // inactivity message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This method and the four that follow never retry. Their COMException text joins the type
        /// name and message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
         }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, 
                                              string pStCodUsua, out Object pDataOUT)
        {
            try
            {
               // The program list must be an object array; the array filled by the service is
               // handed back to COM as a plain object.
               Object[]  vArrPrograma = (Object[])pArrPrograma;
               Object[] vXArrPrograma;
                this.com.BuscarPathProgramaArreglo(vArrPrograma, pStParams, pStTipUsua, 
                                              pStCodUsua, out  vXArrPrograma);

                pDataOUT=vXArrPrograma;
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
          }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // The cast sits inside the try, so a non-array payload reaches the caller as a
                // COMException.
                Object[] vDataIN = (Object[])pDataIN;
                return this.com.GenerarRMT(vDataIN);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // The payload must be an object array; the service call returns nothing, so
                // success is only signalled by the absence of an exception.
                Object[] vDataIN = (Object[]) pDataIN;
                this.com.AsignaEmpresa(vDataIN);
            }
                catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
                catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
                catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError)
        {
            try
            {
                object[] vpDataIN = (Object[])pDataIN;
                Object[] vpDataOUT;
                int returnValue= this.com.EjecutarSQL(vpDataIN, out vpDataOUT, out pStError);
                pDataOUT =vpDataOUT;
                return returnValue;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Reconnects and re-runs the SQL call once. pStError and pDataOUT then come from
                // the retry, and a failure during it escapes unwrapped.
                this.InicializaServer();
                object[] rpDataIN = (Object[])pDataIN;
                Object[] rpDataOUT;
                int retVal=this.com.EjecutarSQL(rpDataIN, out rpDataOUT, out pStError);
                pDataOUT = rpDataOUT;
                return retVal;
            }
            catch (System.TimeoutException e)
            {
                // A timeout also reconnects and re-runs the call once, with the same
                // unwrapped-failure behaviour.
                this.InicializaServer();
                object[] cpDataIN = (Object[])pDataIN;
                Object[] cpDataOUT;
                int returnValue= this.com.EjecutarSQL(cpDataIN, out cpDataOUT, out pStError);
                pDataOUT = cpDataOUT;
                return returnValue;
            }
             catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
         }

        #region IDisposable Members

    /// <summary>
    /// Calling Close on a faulted WCF channel throws, so a faulted channel is aborted instead. The
    /// cast assumes the channel implements IClientChannel, and a null channel is skipped.
    /// </summary>
    public void Dispose()
         {
    if (this.com != null)
    {
      if (((IClientChannel)this.com).State == CommunicationState.Faulted)
      {
        ((IClientChannel)this.com).Abort();
      }
      else
      {
        ((IClientChannel)this.com).Close();
      }
    }
   }
        #endregion
    }
}

using System;
using System.ServiceModel;

namespace KNmIgralBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmIgralWCF", SessionMode = SessionMode.Required)]
    public interface IKNmIgralWCF
    {

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmIgralWCF/AS_ApplyUpdatesResponse"), ServiceKnownType(typeof(System.Object[]))]
        System.Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref System.Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmIgralWCF/AS_GetRecordsResponse"), ServiceKnownType(typeof(System.Object[]))]
        System.Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref System.Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmIgralWCF/AS_DataRequestResponse"), ServiceKnownType(typeof(System.Object[]))]
        System.Object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmIgralWCF/AS_GetProviderNamesResponse")]
        System.Object AS_GetProviderNames();

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmIgralWCF/AS_GetParamsResponse"), ServiceKnownType(typeof(System.Object[]))]
        System.Object AS_GetParams(string ProviderName, ref System.Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmIgralWCF/AS_RowRequestResponse"), ServiceKnownType(typeof(System.Object[]))]
        System.Object AS_RowRequest(string ProviderName, System.Object Row, int RequestType, ref System.Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AS_Execute", ReplyAction = "http://kactus/IKNmIgralWCF/AS_ExecuteResponse"), ServiceKnownType(typeof(System.Object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref System.Object Params, ref System.Object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmIgralWCF/ProgramLoginResponse"), ServiceKnownType(typeof(System.Object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/Generic", ReplyAction = "http://kactus/IKNmIgralWCF/GenericResponse"), ServiceKnownType(typeof(System.Object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmIgralWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmIgralWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [OperationContract(Action = "http://kactus/IKNmIgralWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmIgralWCF/BuscarPathProgramaArregloResponse"), ServiceKnownType(typeof(System.Object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);


        [OperationContract(Action = "http://kactus/IKNmIgralWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmIgralWCF/GenerarRMTResponse"), ServiceKnownType(typeof(System.Object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmIgralWCF/AsignaEmpresaResponse"), ServiceKnownType(typeof(System.Object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [OperationContract(Action = "http://kactus/IKNmIgralWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmIgralWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(System.Object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/procesar", ReplyAction = "http://kactus/IKNmIgralWCF/procesarResponse"), ServiceKnownType(typeof(System.Object[]))]
        int procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmIgralWCF/progreso", ReplyAction = "http://kactus/IKNmIgralWCF/progresoResponse"), ServiceKnownType(typeof(System.Object[]))]
        int progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}

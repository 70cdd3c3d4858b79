namespace SwiftPrepaid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="IPCService_Def")]
    public interface IPCService_Def {
        
        // CODEGEN: Generating message contract since the wrapper name (GetCardBalanceRequest1) of message GetCardBalanceRequest1 does not match the default value (GetCardBalance)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PCService_Def/GetCardBalance", ReplyAction="http://tempuri.org/PCService_Def/GetCardBalanceResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ResponseObject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestObject))]
        GetCardBalanceResponse1 GetCardBalance(GetCardBalanceRequest1 request);

        // CODEGEN: Generating message contract since the wrapper name (GetStatusRequest1) of message GetStatusRequest1 does not match the default value (GetStatus)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PCService_Def/GetStatus", ReplyAction="http://tempuri.org/PCService_Def/GetStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ResponseObject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestObject))]
        GetStatusResponse1 GetStatus(GetStatusRequest1 request);

        // CODEGEN: Generating message contract since the wrapper name (GetPromocodeRequest1) of message GetPromocodeRequest1 does not match the default value (GetPromocode)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PCService_Def/GetPromocode", ReplyAction="http://tempuri.org/PCService_Def/GetPromocodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ResponseObject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestObject))]
        GetPromocodeResponse1 GetPromocode(GetPromocodeRequest1 request);

        // CODEGEN: Generating message contract since the wrapper name (UpdatePromocodeRequest1) of message UpdatePromocodeRequest1 does not match the default value (UpdatePromocode)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PCService_Def/UpdatePromocode", ReplyAction="http://tempuri.org/PCService_Def/UpdatePromocodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ResponseObject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestObject))]
        UpdatePromocodeResponse1 UpdatePromocode(UpdatePromocodeRequest1 request);

        // CODEGEN: Generating message contract since the wrapper name (IssuePromocodeRequest1) of message IssuePromocodeRequest1 does not match the default value (IssuePromocode)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/PCService_Def/IssuePromocode", ReplyAction="http://tempuri.org/PCService_Def/IssuePromocodeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(ResponseObject))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(RequestObject))]
        IssuePromocodeResponse1 IssuePromocode(IssuePromocodeRequest1 request);
    }
}

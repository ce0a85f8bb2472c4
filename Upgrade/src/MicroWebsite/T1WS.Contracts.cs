namespace Upgrade.MicroWebsite {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MicroWebsite.T1WSSoap")]
    public interface T1WSSoap {
        
        // CODEGEN: Generating message contract since element name HelloWorldResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        Upgrade.MicroWebsite.HelloWorldResponse HelloWorld(Upgrade.MicroWebsite.HelloWorldRequest request);
        
        // CODEGEN: Generating message contract since element name GetBetaSoftwareResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetBetaSoftware", ReplyAction="*")]
        Upgrade.MicroWebsite.GetBetaSoftwareResponse GetBetaSoftware(Upgrade.MicroWebsite.GetBetaSoftwareRequest request);
        
        // CODEGEN: Generating message contract since element name GetLatestSoftwareResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestSoftware", ReplyAction="*")]
        Upgrade.MicroWebsite.GetLatestSoftwareResponse GetLatestSoftware(Upgrade.MicroWebsite.GetLatestSoftwareRequest request);
        
        // CODEGEN: Generating message contract since element name GetLatestTigerFirmwareResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestTigerFirmware", ReplyAction="*")]
        Upgrade.MicroWebsite.GetLatestTigerFirmwareResponse GetLatestTigerFirmware(Upgrade.MicroWebsite.GetLatestTigerFirmwareRequest request);
        
        // CODEGEN: Generating message contract since element name GetLatestTigerPCResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestTigerPC", ReplyAction="*")]
        Upgrade.MicroWebsite.GetLatestTigerPCResponse GetLatestTigerPC(Upgrade.MicroWebsite.GetLatestTigerPCRequest request);
        
        // CODEGEN: Generating message contract since element name CreateLicenceResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CreateLicence", ReplyAction="*")]
        Upgrade.MicroWebsite.CreateLicenceResponse CreateLicence(Upgrade.MicroWebsite.CreateLicenceRequest request);
        
        // CODEGEN: Generating message contract since element name GetLicenceResult is not marked nillable
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicence", ReplyAction="*")]
        Upgrade.MicroWebsite.GetLicenceResponse GetLicence(Upgrade.MicroWebsite.GetLicenceRequest request);
    }
}

#pragma warning disable 1591

namespace Brilavel.EsuControl.Core {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources_de {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources_de() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brilavel.EsuControl.Core.StringResources.de", typeof(StringResources_de).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AppNavigation_OutletConfiguration {
            get {
                return ResourceManager.GetString("AppNavigation_OutletConfiguration", resourceCulture);
            }
        }
        
        public static string AppNavigation_Settings {
            get {
                return ResourceManager.GetString("AppNavigation_Settings", resourceCulture);
            }
        }
        
        public static string AppNavigation_Help {
            get {
                return ResourceManager.GetString("AppNavigation_Help", resourceCulture);
            }
        }
        
        public static string AppNavigation_Legal {
            get {
                return ResourceManager.GetString("AppNavigation_Legal", resourceCulture);
            }
        }
        
        public static string AppNavigation_About {
            get {
                return ResourceManager.GetString("AppNavigation_About", resourceCulture);
            }
        }
        
        public static string LegalNoticeDialog_Title {
            get {
                return ResourceManager.GetString("LegalNoticeDialog_Title", resourceCulture);
            }
        }
        
        public static string LegalNoticeDialog_Message {
            get {
                return ResourceManager.GetString("LegalNoticeDialog_Message", resourceCulture);
            }
        }
        
        public static string LegalNoticeDialog_Accept {
            get {
                return ResourceManager.GetString("LegalNoticeDialog_Accept", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Title {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Title", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Message {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Message", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_MessageUsb {
            get {
                return ResourceManager.GetString("SearchProgrammerView_MessageUsb", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_CloseButtonTitle {
            get {
                return ResourceManager.GetString("SearchProgrammerView_CloseButtonTitle", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide1_Title {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide1_Title", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide1_Detail {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide1_Detail", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide2_Title {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide2_Title", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide2_Detail {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide2_Detail", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide3_Title {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide3_Title", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide3_Detail {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide3_Detail", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide4_Title {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide4_Title", resourceCulture);
            }
        }
        
        public static string SearchProgrammerView_Slide4_Detail {
            get {
                return ResourceManager.GetString("SearchProgrammerView_Slide4_Detail", resourceCulture);
            }
        }
        
        public static string BatteryWarning_Title {
            get {
                return ResourceManager.GetString("BatteryWarning_Title", resourceCulture);
            }
        }
        
        public static string BatteryWarning_Message {
            get {
                return ResourceManager.GetString("BatteryWarning_Message", resourceCulture);
            }
        }
        
        public static string BatteryWarning_AcceptButton {
            get {
                return ResourceManager.GetString("BatteryWarning_AcceptButton", resourceCulture);
            }
        }
        
        public static string OutletView_Title {
            get {
                return ResourceManager.GetString("OutletView_Title", resourceCulture);
            }
        }
        
        public static string OutletView_UserBands {
            get {
                return ResourceManager.GetString("OutletView_UserBands", resourceCulture);
            }
        }
        
        public static string OutletView_LastProgrammedTitle {
            get {
                return ResourceManager.GetString("OutletView_LastProgrammedTitle", resourceCulture);
            }
        }
        
        public static string OutletView_BlockAll {
            get {
                return ResourceManager.GetString("OutletView_BlockAll", resourceCulture);
            }
        }
        
        public static string OutletView_UnblockAll {
            get {
                return ResourceManager.GetString("OutletView_UnblockAll", resourceCulture);
            }
        }
        
        public static string OutletView_ServiceLed {
            get {
                return ResourceManager.GetString("OutletView_ServiceLed", resourceCulture);
            }
        }
        
        public static string OutletView_ShowErrors {
            get {
                return ResourceManager.GetString("OutletView_ShowErrors", resourceCulture);
            }
        }
        
        public static string OutletDetailView_OutletTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_OutletTitle", resourceCulture);
            }
        }
        
        public static string OutletView_ServiceLedDetail {
            get {
                return ResourceManager.GetString("OutletView_ServiceLedDetail", resourceCulture);
            }
        }
        
        public static string OutletView_LegacyMode {
            get {
                return ResourceManager.GetString("OutletView_LegacyMode", resourceCulture);
            }
        }
        
        public static string OutletView_ModeTitle {
            get {
                return ResourceManager.GetString("OutletView_ModeTitle", resourceCulture);
            }
        }
        
        public static string OutletView_ModeLegacy {
            get {
                return ResourceManager.GetString("OutletView_ModeLegacy", resourceCulture);
            }
        }
        
        public static string OutletView_ModeSingleCable {
            get {
                return ResourceManager.GetString("OutletView_ModeSingleCable", resourceCulture);
            }
        }
        
        public static string OutletView_Programm {
            get {
                return ResourceManager.GetString("OutletView_Programm", resourceCulture);
            }
        }
        
        public static string OutletView_ProgrammError_Title {
            get {
                return ResourceManager.GetString("OutletView_ProgrammError_Title", resourceCulture);
            }
        }
        
        public static string OutletView_ProgrammError_Message {
            get {
                return ResourceManager.GetString("OutletView_ProgrammError_Message", resourceCulture);
            }
        }
        
        public static string OutletView_ProgrammError_AcceptButton {
            get {
                return ResourceManager.GetString("OutletView_ProgrammError_AcceptButton", resourceCulture);
            }
        }
        
        public static string OutletView_LegacyModeDetail {
            get {
                return ResourceManager.GetString("OutletView_LegacyModeDetail", resourceCulture);
            }
        }
        
        public static string OutletDetailView_Title {
            get {
                return ResourceManager.GetString("OutletDetailView_Title", resourceCulture);
            }
        }
        
        public static string OutletDetailView_ProductTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_ProductTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_ProductNumberTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_ProductNumberTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_SerialNumberTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_SerialNumberTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_VersionTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_VersionTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_LastProgrammedTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_LastProgrammedTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_LastProgrammedDateTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_LastProgrammedDateTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_LastProgrammedTimeTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_LastProgrammedTimeTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_PinProtectionTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_PinProtectionTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_PinProtectionStateTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_PinProtectionStateTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_PinProtectionStateEnabled {
            get {
                return ResourceManager.GetString("OutletDetailView_PinProtectionStateEnabled", resourceCulture);
            }
        }
        
        public static string OutletDetailView_PinProtectionStateDisabled {
            get {
                return ResourceManager.GetString("OutletDetailView_PinProtectionStateDisabled", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetDetail {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetDetail", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetButtonTitle {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetButtonTitle", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetConfirmation_Title {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetConfirmation_Title", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetConfirmation_Message {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetConfirmation_Message", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetConfirmation_AcceptButton {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetConfirmation_AcceptButton", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetConfirmation_DeclineButton {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetConfirmation_DeclineButton", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetSuccess_Title {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetSuccess_Title", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetSuccess_Message {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetSuccess_Message", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetSuccess_AcceptButton {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetSuccess_AcceptButton", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetError_Title {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetError_Title", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetError_Message {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetError_Message", resourceCulture);
            }
        }
        
        public static string OutletDetailView_FactoryResetError_AcceptButton {
            get {
                return ResourceManager.GetString("OutletDetailView_FactoryResetError_AcceptButton", resourceCulture);
            }
        }
        
        public static string PinAssignmentView_AssignmentError_Title {
            get {
                return ResourceManager.GetString("PinAssignmentView_AssignmentError_Title", resourceCulture);
            }
        }
        
        public static string PinAssignmentView_AssignmentError_Message {
            get {
                return ResourceManager.GetString("PinAssignmentView_AssignmentError_Message", resourceCulture);
            }
        }
        
        public static string PinAssignmentView_AssignmentError_AcceptButton {
            get {
                return ResourceManager.GetString("PinAssignmentView_AssignmentError_AcceptButton", resourceCulture);
            }
        }
        
        public static string SettingsView_BatteryProgrammer {
            get {
                return ResourceManager.GetString("SettingsView_BatteryProgrammer", resourceCulture);
            }
        }
        
        public static string SettingsView_Energy {
            get {
                return ResourceManager.GetString("SettingsView_Energy", resourceCulture);
            }
        }
        
        public static string SettingsView_BatteryCharge {
            get {
                return ResourceManager.GetString("SettingsView_BatteryCharge", resourceCulture);
            }
        }
        
        public static string SettingsView_EcoModeTitle {
            get {
                return ResourceManager.GetString("SettingsView_EcoModeTitle", resourceCulture);
            }
        }
        
        public static string SettingsView_EcoModeDetail {
            get {
                return ResourceManager.GetString("SettingsView_EcoModeDetail", resourceCulture);
            }
        }
        
        public static string SettingsView_ProgrammerDisconnected {
            get {
                return ResourceManager.GetString("SettingsView_ProgrammerDisconnected", resourceCulture);
            }
        }
        
        public static string SettingsView_WarningTitle {
            get {
                return ResourceManager.GetString("SettingsView_WarningTitle", resourceCulture);
            }
        }
        
        public static string SettingsView_ConnectionTypeTitle {
            get {
                return ResourceManager.GetString("SettingsView_ConnectionTypeTitle", resourceCulture);
            }
        }
        
        public static string SettingsView_ConnectionType {
            get {
                return ResourceManager.GetString("SettingsView_ConnectionType", resourceCulture);
            }
        }
        
        public static string SettingsView_UartSelection {
            get {
                return ResourceManager.GetString("SettingsView_UartSelection", resourceCulture);
            }
        }
        
        public static string SettingsView_Network {
            get {
                return ResourceManager.GetString("SettingsView_Network", resourceCulture);
            }
        }
        
        public static string SettingsView_WifiSettings {
            get {
                return ResourceManager.GetString("SettingsView_WifiSettings", resourceCulture);
            }
        }
        
        public static string SettingsView_AppTitle {
            get {
                return ResourceManager.GetString("SettingsView_AppTitle", resourceCulture);
            }
        }
        
        public static string SettingsView_AppVersion {
            get {
                return ResourceManager.GetString("SettingsView_AppVersion", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_Title {
            get {
                return ResourceManager.GetString("NetworkSettingsView_Title", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ProgrammerTitle {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ProgrammerTitle", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ClientMode {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ClientMode", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ModeTitle {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ModeTitle", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ModeClient {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ModeClient", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ModeHotspot {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ModeHotspot", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_DhcpServer {
            get {
                return ResourceManager.GetString("NetworkSettingsView_DhcpServer", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_Password {
            get {
                return ResourceManager.GetString("NetworkSettingsView_Password", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_Encryption {
            get {
                return ResourceManager.GetString("NetworkSettingsView_Encryption", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_Ssid {
            get {
                return ResourceManager.GetString("NetworkSettingsView_Ssid", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_IpAddress {
            get {
                return ResourceManager.GetString("NetworkSettingsView_IpAddress", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_SubnetMask {
            get {
                return ResourceManager.GetString("NetworkSettingsView_SubnetMask", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_GatewayAddress {
            get {
                return ResourceManager.GetString("NetworkSettingsView_GatewayAddress", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsTitle {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsTitle", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsError_Title {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsError_Title", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsError_Message {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsError_Message", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsError_AcceptButton {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsError_AcceptButton", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_FactoryResetTitle {
            get {
                return ResourceManager.GetString("NetworkSettingsView_FactoryResetTitle", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsDialog_Title {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsDialog_Title", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_ApplySettingsDialog_Message {
            get {
                return ResourceManager.GetString("NetworkSettingsView_ApplySettingsDialog_Message", resourceCulture);
            }
        }
        
        public static string NetworkSettingView_ApplySettingsDialog_Ok {
            get {
                return ResourceManager.GetString("NetworkSettingView_ApplySettingsDialog_Ok", resourceCulture);
            }
        }
        
        public static string NetworkSettingView_ApplySettingsDialog_Cancel {
            get {
                return ResourceManager.GetString("NetworkSettingView_ApplySettingsDialog_Cancel", resourceCulture);
            }
        }
        
        public static string NetworkSettingsView_FactoryResetButtonTitle {
            get {
                return ResourceManager.GetString("NetworkSettingsView_FactoryResetButtonTitle", resourceCulture);
            }
        }
        
        public static string HelpView_IntendedUse {
            get {
                return ResourceManager.GetString("HelpView_IntendedUse", resourceCulture);
            }
        }
        
        public static string HelpView_IntendedUseDetail {
            get {
                return ResourceManager.GetString("HelpView_IntendedUseDetail", resourceCulture);
            }
        }
        
        public static string HelpView_Programmer {
            get {
                return ResourceManager.GetString("HelpView_Programmer", resourceCulture);
            }
        }
        
        public static string HelpView_ProgrammerDetail {
            get {
                return ResourceManager.GetString("HelpView_ProgrammerDetail", resourceCulture);
            }
        }
        
        public static string HelpView_Manual {
            get {
                return ResourceManager.GetString("HelpView_Manual", resourceCulture);
            }
        }
        
        public static string HelpView_WifiSettings {
            get {
                return ResourceManager.GetString("HelpView_WifiSettings", resourceCulture);
            }
        }
        
        public static string HelpView_OnecableOutlet {
            get {
                return ResourceManager.GetString("HelpView_OnecableOutlet", resourceCulture);
            }
        }
        
        public static string HelpView_OnecableOutletDetail {
            get {
                return ResourceManager.GetString("HelpView_OnecableOutletDetail", resourceCulture);
            }
        }

        public static string HelpView_UserBandTitle {
            get {
                return ResourceManager.GetString("HelpView_UserBandTitle", resourceCulture);
            }
        }
        
        public static string HelpView_UserBandDetail {
            get {
                return ResourceManager.GetString("HelpView_UserBandDetail", resourceCulture);
            }
        }
        
        public static string HelpView_Program {
            get {
                return ResourceManager.GetString("HelpView_Program", resourceCulture);
            }
        }
        
        public static string HelpView_ProgramDetail {
            get {
                return ResourceManager.GetString("HelpView_ProgramDetail", resourceCulture);
            }
        }
        
        public static string HelpView_ModificationDetail {
            get {
                return ResourceManager.GetString("HelpView_ModificationDetail", resourceCulture);
            }
        }
        
        public static string HelpView_LockTitle {
            get {
                return ResourceManager.GetString("HelpView_LockTitle", resourceCulture);
            }
        }
        
        public static string HelpView_LockDetail {
            get {
                return ResourceManager.GetString("HelpView_LockDetail", resourceCulture);
            }
        }
        
        public static string HelpView_OpenManualFailedTitle {
            get {
                return ResourceManager.GetString("HelpView_OpenManualFailedTitle", resourceCulture);
            }
        }
        
        public static string HelpView_OpenManualFailedDetail {
            get {
                return ResourceManager.GetString("HelpView_OpenManualFailedDetail", resourceCulture);
            }
        }
        
        public static string HelpView_OpenManualFailedOk {
            get {
                return ResourceManager.GetString("HelpView_OpenManualFailedOk", resourceCulture);
            }
        }
        
        public static string LegalView_Title {
            get {
                return ResourceManager.GetString("LegalView_Title", resourceCulture);
            }
        }
        
        public static string LegalView_UsageTitle {
            get {
                return ResourceManager.GetString("LegalView_UsageTitle", resourceCulture);
            }
        }
        
        public static string LegalView_UsageDetail {
            get {
                return ResourceManager.GetString("LegalView_UsageDetail", resourceCulture);
            }
        }
        
        public static string LegalView_UsageButtonTitle {
            get {
                return ResourceManager.GetString("LegalView_UsageButtonTitle", resourceCulture);
            }
        }
        
        public static string LegalView_PrivacyTitle {
            get {
                return ResourceManager.GetString("LegalView_PrivacyTitle", resourceCulture);
            }
        }
        
        public static string LegalView_PrivacyDetail {
            get {
                return ResourceManager.GetString("LegalView_PrivacyDetail", resourceCulture);
            }
        }
        
        public static string LegalView_PrivacyButtonTitle {
            get {
                return ResourceManager.GetString("LegalView_PrivacyButtonTitle", resourceCulture);
            }
        }
        
        public static string LegalView_LicensesTitle {
            get {
                return ResourceManager.GetString("LegalView_LicensesTitle", resourceCulture);
            }
        }
        
        public static string LegalView_LicensesDetail {
            get {
                return ResourceManager.GetString("LegalView_LicensesDetail", resourceCulture);
            }
        }
        
        public static string LegalView_LicensesButtonTitle {
            get {
                return ResourceManager.GetString("LegalView_LicensesButtonTitle", resourceCulture);
            }
        }

        public static string Licences_Title {
            get {
                return ResourceManager.GetString("Licences_Title", resourceCulture);
            }
        }
        
        public static string LegalView_AboutTitle {
            get {
                return ResourceManager.GetString("LegalView_AboutTitle", resourceCulture);
            }
        }
        
        public static string LegalView_AboutDetail {
            get {
                return ResourceManager.GetString("LegalView_AboutDetail", resourceCulture);
            }
        }
        
        public static string TermsOfUse_Title {
            get {
                return ResourceManager.GetString("TermsOfUse_Title", resourceCulture);
            }
        }
        
        public static string PrivacyPolicy_Title {
            get {
                return ResourceManager.GetString("PrivacyPolicy_Title", resourceCulture);
            }
        }
        
        public static string PinValidationDialog_Title {
            get {
                return ResourceManager.GetString("PinValidationDialog_Title", resourceCulture);
            }
        }
        
        public static string PinValidationDialog_PinCode {
            get {
                return ResourceManager.GetString("PinValidationDialog_PinCode", resourceCulture);
            }
        }
        
        public static string PinValidationDialog_WrongPin {
            get {
                return ResourceManager.GetString("PinValidationDialog_WrongPin", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_AssignPinTitle {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_AssignPinTitle", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_ChangePinTitle {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_ChangePinTitle", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_ApplyButtonTitle {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_ApplyButtonTitle", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_PinCode {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_PinCode", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_Retype {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_Retype", resourceCulture);
            }
        }
        
        public static string PinAssignmentDialog_InequalPinError {
            get {
                return ResourceManager.GetString("PinAssignmentDialog_InequalPinError", resourceCulture);
            }
        }
        
        public static string AboutView_Version {
            get {
                return ResourceManager.GetString("AboutView_Version", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_Unknown {
            get {
                return ResourceManager.GetString("Enum_OutletType_Unknown", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_None {
            get {
                return ResourceManager.GetString("Enum_OutletType_None", resourceCulture);
            }
        }

        public static string Enum_OutletType_BrilavelEsu53 {
            get {
                return ResourceManager.GetString("Enum_OutletType_BrilavelEsu53", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_BrilavelEsu54 {
            get {
                return ResourceManager.GetString("Enum_OutletType_BrilavelEsu54", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_BrilavelEsu56 {
            get {
                return ResourceManager.GetString("Enum_OutletType_BrilavelEsu56", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_BrilavelEsu57 {
            get {
                return ResourceManager.GetString("Enum_OutletType_BrilavelEsu57", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_BrilavelEsu51 {
            get {
                return ResourceManager.GetString("Enum_OutletType_BrilavelEsu51", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_GalrerioRv700_8E {
            get {
                return ResourceManager.GetString("Enum_OutletType_GalrerioRv700_8E", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_GalrerioRv700_10E {
            get {
                return ResourceManager.GetString("Enum_OutletType_GalrerioRv700_10E", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_GalrerioRv700_14E {
            get {
                return ResourceManager.GetString("Enum_OutletType_GalrerioRv700_14E", resourceCulture);
            }
        }
        
        public static string Enum_OutletType_GalrerioRv700_17E {
            get {
                return ResourceManager.GetString("Enum_OutletType_GalrerioRv700_17E", resourceCulture);
            }
        }
        
        public static string Enum_WifiSecurity_WpaTkipPsk {
            get {
                return ResourceManager.GetString("Enum_WifiSecurity_WpaTkipPsk", resourceCulture);
            }
        }
        
        public static string Enum_WifiSecurity_WpaAesPsk {
            get {
                return ResourceManager.GetString("Enum_WifiSecurity_WpaAesPsk", resourceCulture);
            }
        }
        
        public static string Enum_WifiSecurity_Wpa2AesPsk {
            get {
                return ResourceManager.GetString("Enum_WifiSecurity_Wpa2AesPsk", resourceCulture);
            }
        }
        
        public static string Enum_WifiSecurity_Wpa2MixedPsk {
            get {
                return ResourceManager.GetString("Enum_WifiSecurity_Wpa2MixedPsk", resourceCulture);
            }
        }
        
        public static string Enum_AppConnectionType_Tcp {
            get {
                return ResourceManager.GetString("Enum_AppConnectionType_Tcp", resourceCulture);
            }
        }
        
        public static string Enum_AppConnectionType_Uart {
            get {
                return ResourceManager.GetString("Enum_AppConnectionType_Uart", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591

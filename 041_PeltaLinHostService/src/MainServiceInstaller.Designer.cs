using System.ComponentModel;
using System.ServiceProcess;

namespace PeltaLin.HostService {
    [RunInstaller(true)]
    public class MainServiceInstaller : System.Configuration.Install.Installer {
        private ServiceInstaller serviceInstaller;
        private ServiceProcessInstaller processInstaller;
        private System.ComponentModel.IContainer components = null;

        public MainServiceInstaller() {
            InitializeComponent();

            processInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            processInstaller.Account = ServiceAccount.LocalSystem;
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            serviceInstaller.ServiceName = "PeltaLinHostService";
            serviceInstaller.Description = "主分机服务";
            serviceInstaller.ServicesDependedOn = new string[] { };
            Installers.Add(serviceInstaller);
            Installers.Add(processInstaller);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}

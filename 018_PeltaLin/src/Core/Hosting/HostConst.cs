/*
 * Command codes and field names shared by both ends of the host protocol. HostClient writes these
 * keys into request objects and reads the Result key from replies. The two check commands return
 * numeric ids that later Init and ExecCommand requests send under TypeId.
 */
namespace PeltaLin.Core.Hosting
{
    public static class HostConst
    {
        public static readonly int CMD_CheckAssembly = 1;
        public static readonly int CMD_CheckType = 2;
        public static readonly int CMD_Init = 3;
        public static readonly int CMD_ExecCommand = 100;

        public static readonly string FD_Assm_FullName = "AssemblyName";
        public static readonly string FD_Type_AssemblyId = "AssemblyId";
        public static readonly string FD_Type_FullName = "TypeName";
        public static readonly string FD_Init_TypeId = "TypeId";

        public static readonly string FD_Exec_IsMainThread = "IsMainThread";
        public static readonly string FD_Exec_TypeId = "TypeId";
        public static readonly string FD_Exec_Command = "Method";
        public static readonly string FD_Exec_Argument = "Argument";

        public static readonly string FD_Res_Success = "IsSuccess";
        public static readonly string FD_Res_Result = "Result";
        public static readonly string FD_Res_Message = "Msg";
    }
}

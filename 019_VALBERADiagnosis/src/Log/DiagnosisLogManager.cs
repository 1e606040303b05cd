using VALBERA.Resources;
using VALBERA.Core;
using VALBERA.BGM111;


namespace VALBERA.Diagnosis.Log
{
    /// <summary>
    /// 日志记录器管理器。负责创建、维护、释放日志记录器
    /// </summary>
    public class DiagnosisLogManager 
    {

        /// <summary>
        /// 获取日志记录器
        /// </summary>
        /// <param name="fileDir">日志文件目录</param>
        /// <param name="fileNum">日志记录数量</param>
        /// <param name="fileSize">日志文件单位大小</param>
        /// <param name="isAppend">是否追加在文件末尾</param>
        /// <returns></returns>
        public static DiagnosisLogger GetLogger(string fileDir, int fileNum, long fileSize, bool isAppend)
        {
            // Every call returns a new logger. Nothing is cached or shared, so two callers asking
            // for the same directory each get their own instance, and each caller owns and
            // releases its own.
            return new DiagnosisLogger(fileDir, fileNum, fileSize, isAppend);

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DiagnosisLogManager()
        {

        }

    }


}

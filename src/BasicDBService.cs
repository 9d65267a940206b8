/*
 * Supplies settings for the local database, and the database file itself, from the assembly's
 * embedded string resources. FileName and DBPassword read named strings through GetString.
 * InitDataBase writes a bundled .mdb copy to disk when the target path does not exist. Both paths
 * create the single shared ResourceManager on first use, so nothing has to be set up before
 * calling either. The bytes written depend on the current ResourceService language.
 */
using System;
using System.IO;
using System.Resources;
using System.Reflection;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.LocalDBService
{
    public class BasicDBService
    {
        /// <summary>
        /// 文件路径名称
        /// </summary>
        public static string FileName
        {
            get{ return GetString("DBName"); }
        }
        /// <summary>
        /// 数据库访问密码
        /// </summary>
        public static string DBPassword
        {
            get { return GetString("DBPassword"); }
        }
        /// <summary>
        /// 注册资源
        /// </summary>
        private static void RegisterResource()
        {
            rm = new ResourceManager("LocalDBService.StringResources", typeof(BasicDBService).Assembly);
        }
        /// <summary>
        /// 初始化数据库
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static void InitDataBase(string filePath)
        {            
            // An existing file is left untouched, so data already in it survives repeated calls;
            // only a missing file is written from resources.
            if (File.Exists(filePath))
            {
                return;
            }

            CreateFileFromResource(Path.GetFileName(filePath), filePath);
        }
        /// <summary>
        /// 从内嵌资源中创建文件
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="fileName"></param>
        private static void CreateFileFromResource(string resourceName, string fileName)
        {
            if (rm == null)
            {
                RegisterResource();
            }
            byte[] fileBytes;
            // Any language string containing "en" selects the English database copy; every other
            // language gets the default copy.
            if (ResourceService.Language.Contains("en"))
            {   
                fileBytes = rm.GetObject("LocalFileDB_en.mdb")as byte[];
            }
            else
            {
                fileBytes = rm.GetObject("LocalFileDB.mdb") as byte[];
            }
            
            // Path.GetDirectoryName gives an empty string for a bare file name, so the length
            // check skips creating a folder when the file goes in the working directory.
            string directory = Path.GetDirectoryName(fileName);
            if (directory.Trim().Length > 0 && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using FileStream fs = new FileStream(fileName, FileMode.Create);
            fs.Write(fileBytes, 0, fileBytes.Length);
            fs.Flush();
            fs.Close();
            
        }

        /// <summary>
        /// 得到资源字符串
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetString(string name)
        {
            if (rm == null)
            {
                RegisterResource();
            }
            return rm.GetString(name);
        }
        /// <summary>
        /// Shared by all static members; RegisterResource creates it the first time it is needed,
        /// and nothing else assigns it.
        /// </summary>
        private static ResourceManager rm;      
    }
}

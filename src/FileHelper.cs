/*
 * Static helpers that write or read a whole text file named by folder and file name joined with
 * '/', and list the level files in a folder.
 */
using System.IO;

public class FileHelper
{
    /// <summary>
    /// 生成新的文本文档
    /// </summary>
    /// <param name="file_path">文件路径</param>
    /// <param name="file_name">文件名</param>
    /// <param name="str_info">写入的内容</param>
    public static void WriteFile(string file_path, string file_name, string str_info)
    {

        // CreateText creates or overwrites the file, and WriteLine puts a line break after the
        // text.
        StreamWriter sw = File.CreateText(file_path + "/" + file_name);
        sw.WriteLine(str_info);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// 读取文本文档
    /// </summary>
    /// <param name="file_path">文件路径</param>
    /// <param name="file_name">文件名</param>
    public static  string ReadFile(string  file_path,string  file_name)
   {
        return File.ReadAllText(file_path + "/" + file_name);//很简单的读取文件内容
   }


    //解析目标文件夹内的所有文件（D:/Database/Assets/Resources/Level）
    public static FileInfo[] AllFileInfo(string directoryPath)
    {

        DirectoryInfo directory = new DirectoryInfo(directoryPath);


        // Matches only files directly inside the folder, not in subfolders.
        return directory.GetFiles("*.level");
    }

}

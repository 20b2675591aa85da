/*
 * Reads and writes the program's XML configuration file at ShareParameter.ConfigFilePath, and
 * reads version and download entries from other XML documents addressed by name. The configuration
 * holds a Configuration root with three parts: a Bank3TypeList of Member elements (Name, Value,
 * Size), a MultiFileList of Member elements (Path, Address), and a ShowVersionUpgradeBox element.
 * CreateXMLFile writes the empty root, and AddEXTFlashInfo then adds the default chip list and the
 * upgrade flag. The single-entry add, modify, delete and read methods each reload the file from
 * disk, work on it and save it again, so no document is kept between calls. Almost every method
 * catches its own exceptions and reports failure by returning false, an empty string or nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace RenvaTix
{
    /// <summary>
    /// A static-only helper with no state: each method works either on a document the caller passes
    /// in or on a fresh copy loaded from ShareParameter.ConfigFilePath.
    /// </summary>
    class OperateXML
    {
        /// <summary>
        /// 创建XML文件
        /// </summary>
        public static void CreateXMLFile()
        {
            // Overwrites whatever is at ConfigFilePath with just the declaration and an empty
            // Configuration root. Any failure, such as an unwritable path, is silently ignored, so
            // callers cannot tell whether the file exists afterwards.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode nodeDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "");
                xmlDoc.AppendChild(nodeDeclaration);
                XmlElement nodeConfiguration = xmlDoc.CreateElement("Configuration");
                xmlDoc.AppendChild(nodeConfiguration);
                xmlDoc.Save(ShareParameter.ConfigFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 加载值
        /// </summary>
        /// <param name="xmlDoc">配置文件</param>
        public static void LoadValue(XmlDocument xmlDoc)
        {
            try
            {
                // Any failure gives true: a null document or missing node makes
                // GetXMLNodeInnerText return an empty string, Convert.ToBoolean throws on an empty
                // or non-boolean string, and the catch sets the default. With the layout
                // AddEXTFlashInfo writes, the lookup returns "true".
                ShareParameter.ShowVersionUpgradeBox = Convert.ToBoolean(OperateXML.GetXMLNodeInnerText(xmlDoc, "/ShowVersionUpgradeBox"));
            }
            catch (Exception)
            {
                ShareParameter.ShowVersionUpgradeBox = true;
            }
        }

        /// <summary>
        /// 加载XML文件
        /// </summary>
        /// <param name="saveFilePath">加载的XML文件路径</param>
        /// <returns>XMLDocument</returns>
        public static XmlDocument LoadXMLFile(string saveFilePath)
        {
            // Returns null instead of throwing when the file is missing or is not well-formed XML,
            // so callers must check the result before using it.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(saveFilePath);
                return xmlDoc;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获得XML节点内容
        /// </summary>
        /// <param name="xmlDoc">加载的XML文件</param>
        /// <param name="xpath">XML节点</param>
        /// <returns>XML节点内容</returns>
        public static string GetXMLNodeInnerText(XmlDocument xmlDoc, string xpath)
        {
            try
            {
                // Every slash becomes a double slash, so "/ShowVersionUpgradeBox" turns into
                // "//ShowVersionUpgradeBox" and matches the element at any depth, not just under
                // the root. A path like "/A/B" becomes "//A//B", and a slash-free path is left
                // unchanged.
                xpath = System.Text.RegularExpressions.Regex.Replace(xpath, @"/", @"//");
                XmlNode xn = xmlDoc.SelectSingleNode(xpath);
                if (xn == null)
                {
                    return string.Empty;
                }
                // Only the first match in document order is used. InnerText joins all descendant
                // text, so for an element that only wraps child elements the result is their
                // combined text.
                return xn.InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 设置XML节点内容
        /// </summary>
        /// <param name="xmlDoc">加载的XML文件</param>
        /// <param name="xpath">XML节点</param>
        /// <param name="value">要设置的值</param>
        public static void SetXMLNodeInnerText(XmlDocument xmlDoc, string xpath, string value)
        {
            // Uses the same slash-doubling as GetXMLNodeInnerText. Only the in-memory document
            // changes, so nothing reaches disk until the caller saves it, for example through
            // SaveXMLDoc. A missing node or a null document is ignored.
            try
            {
                xpath = System.Text.RegularExpressions.Regex.Replace(xpath, @"/", @"//");
                XmlNode xn = xmlDoc.SelectSingleNode(xpath);
                if (xn == null)
                {
                    return;
                }
                // Assigning InnerText replaces all existing children of the node with a single
                // text node.
                xn.InnerText = value;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 添加外部Flash的芯片类型信息
        /// </summary>
        public static void AddEXTFlashInfo()
        {
            // Needs the file and its Configuration root to exist already, normally from
            // CreateXMLFile. Each call appends another Bank3TypeList, but the readers below use
            // SelectSingleNode, so only the first list is ever read or edited.
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(ShareParameter.ConfigFilePath);
                    // Relative to the document, "Configuration" selects the root element. If the
                    // root has another name this is null, and the AppendChild below throws into
                    // the silent catch, leaving the file unchanged.
                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");
                    XmlElement Bank3TypeList = xmlDoc.CreateElement("Bank3TypeList");
                    XmlElement Member;

                    //添加GD25Q127C芯片信息
                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "GD25Q127C");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "16MB");
                    Bank3TypeList.AppendChild(Member);

                    //添加GD25Q64C芯片信息
                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "GD25Q64C");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "8MB");
                    Bank3TypeList.AppendChild(Member);

                    // 添加GD25Q32C芯片信息
                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "GD25Q32C");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "4MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "GD25Q16C");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "2MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "GD25Q80C");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "1MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "W25Q128V");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "16MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "EN25QH128A");
                    Member.SetAttribute("Value", "2");
                    Member.SetAttribute("Size", "16MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "Common Type1");
                    Member.SetAttribute("Value", "1");
                    Member.SetAttribute("Size", "16MB");
                    Bank3TypeList.AppendChild(Member);

                    Member = xmlDoc.CreateElement("Member");
                    Member.SetAttribute("Name", "Common Type2");
                    Member.SetAttribute("Value", "2");
                    Member.SetAttribute("Size", "16MB");
                    Bank3TypeList.AppendChild(Member);

                    // The nine default members are attached to the root only after all are built.
                    // Name, Value and Size are stored as plain strings, so Size keeps its unit
                    // text such as "16MB".
                    nodeConfiguration.AppendChild(Bank3TypeList);


                    // The flag ends up nested: an empty ShowVersionUpgradeBox under the root holds
                    // a second ShowVersionUpgradeBox containing "true". "//ShowVersionUpgradeBox"
                    // picks the outer one because it comes first in document order. LoadValue
                    // later reads that outer element's InnerText, which is the inner "true".
                    AppendXMLNode(xmlDoc, nodeConfiguration, "ShowVersionUpgradeBox", "");
                    nodeConfiguration = xmlDoc.SelectSingleNode("//ShowVersionUpgradeBox");
                    AppendXMLNode(xmlDoc, nodeConfiguration, "ShowVersionUpgradeBox", "true");

                    // Nothing is written unless every step above succeeded.
                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 增加XML节点
        /// </summary>
        /// <param name="xmlDoc">加载的XML文件</param>
        /// <param name="parentNode">父节点名</param>
        /// <param name="name">节点名</param>
        /// <param name="value">节点值</param>
        public static void AppendXMLNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            // Not wrapped in try, so a null parent or an invalid element name throws to the
            // caller. The node is created with no namespace.
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }

        /// <summary>
        /// 保存XML文件
        /// </summary>
        /// <param name="xmlDoc">加载的XML文件</param>
        /// <param name="saveFilePath">存储XML文件的路径</param>
        public static void SaveXMLDoc(XmlDocument xmlDoc, string saveFilePath)
        {
            // Save errors are swallowed, so a failed write looks the same to the caller as a
            // successful one.
            try
            {
                xmlDoc.Save(saveFilePath);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        ///  从配置文件中获得和读取bank3的类型信息
        /// </summary>
        /// <param name="TypeName">升级芯片名</param>
        /// <param name="TypeValue">升级芯片值</param>
        /// <param name="TypeSize">升级芯片大小</param>
        /// <returns>读取信息是否成功</returns>
        public static bool GetFlashTypeFromXml(ref List<string> TypeName, ref List<int> TypeValue, ref List<string> TypeSize)
        {
            // If the file is missing, the lists are left untouched and false is returned.
            // Otherwise they are cleared first, so on success they hold only what the file
            // contains.
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                TypeName.Clear();
                TypeValue.Clear();
                TypeSize.Clear();
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");

                    // A missing Bank3TypeList gives null here, so the foreach throws and the
                    // method ends in the catch with false and empty lists.
                    XmlNode nodeMemberList = nodeConfiguration.SelectSingleNode("Bank3TypeList");
                    // The three lists are filled in step, so index i in each describes the same
                    // Member. The XmlElement cast throws for any non-element child such as a
                    // comment, and int.Parse throws for a missing or non-numeric Value. Either
                    // case clears all three lists and returns false rather than a partial result.
                    foreach (XmlElement member in nodeMemberList.ChildNodes)
                    {
                        // Value is decimal, as AddOneEXTFlashInfo writes it.
                        int type = int.Parse(member.GetAttribute("Value"));
                        string name = member.GetAttribute("Name");
                        string size = member.GetAttribute("Size");
                        TypeName.Add(name);
                        TypeValue.Add(type);
                        TypeSize.Add(size);
                    }
                }
                catch
                {
                    // Clearing again discards members added before the failure.
                    TypeName.Clear();
                    TypeValue.Clear();
                    TypeSize.Clear();
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 增加一种指定的bank3的类型和大小的芯片类型信息
        /// </summary>
        /// <param name="typeName">升级芯片名</param>
        /// <param name="type">升级芯片类型</param>
        /// <param name="typeSize">芯片大小</param>
        /// <returns>添加信息是否成功</returns>
        public static bool AddOneEXTFlashInfo(string typeName, int type, string typeSize)
        {
            // The new member goes to the end of the first Bank3TypeList with no check for an
            // existing Name, so adding a name twice leaves duplicates. If the list element is
            // missing, AppendChild on null throws and false is returned with the file unchanged.
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    //在Dom对象中插入一条记录
                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");
                    XmlNode nodeMemberList = nodeConfiguration.SelectSingleNode("Bank3TypeList");

                    XmlElement Member = xmlDoc.CreateElement("Member");
                    //添加芯片名，值，大小信息
                    Member.SetAttribute("Name", typeName);
                    // Written in decimal by int.ToString, as GetFlashTypeFromXml reads it.
                    Member.SetAttribute("Value", type.ToString());
                    Member.SetAttribute("Size", typeSize);
                    nodeMemberList.AppendChild(Member);

                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改指定的一种bank3的芯片类型大小信息
        /// </summary>
        /// <param name="typeName">升级芯片名</param>
        /// <param name="typeSize">芯片大小</param>
        /// <returns>修改信息是否成功</returns>
        public static bool ModifyOneEXTFlashInfo(string typeName, string typeSize)
        {
            // Names are matched with string.Equals, which is exact and case-sensitive: "gd25q64c"
            // does not match "GD25Q64C".
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");

                    XmlNode nodeMemberList = nodeConfiguration.SelectSingleNode("Bank3TypeList");
                    bool found = false;
                    foreach (XmlElement member in nodeMemberList.ChildNodes)
                    {
                        // Only the first member whose Name matches is changed; duplicates keep
                        // their old size, and a name that is not found returns false unsaved.
                        if (member.GetAttribute("Name").Equals(typeName))
                        {
                            //修改芯片大小信息
                            member.SetAttribute("Size", typeSize);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                    // The file is rewritten only when a member was changed.
                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除指定的一种bank3的芯片类型信息
        /// </summary>
        /// <param name="typeName">升级芯片名</param>
        /// <returns>删除信息是否成功</returns>
        public static bool DeleteOneEXTFlashInfo(string typeName)
        {
            // Uses the same case-sensitive match as ModifyOneEXTFlashInfo. Only the first member
            // with the name is removed, so a duplicated name needs one call per copy.
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");
                    XmlNode nodeMemberList = nodeConfiguration.SelectSingleNode("Bank3TypeList");
                    bool found = false;
                    foreach (XmlElement member in nodeMemberList.ChildNodes)
                    {
                        if (member.GetAttribute("Name").Equals(typeName))
                        {
                            // The loop breaks straight after the removal, so it does not keep
                            // enumerating the child list it has just changed.
                            nodeMemberList.RemoveChild(member);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 增加多文件的文件名称和起始地址信息
        /// </summary>
        /// <param name="listFileInfo">文件列表</param>
        public static void AddMultiFileInfo(List<SFileInfo> listFileInfo)
        {
            // The whole MultiFileList is replaced rather than merged: the old one is removed
            // first, so passing an empty list simply deletes it and saves.
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");
                    XmlNode nodeMultiFileList = nodeConfiguration.SelectSingleNode("MultiFileList");
                    if (nodeMultiFileList != null)
                    {
                        nodeConfiguration.RemoveChild(nodeMultiFileList);
                    }

                    XmlElement MultiFileList = null;

                    if (listFileInfo.Count > 0)
                    {
                        MultiFileList = xmlDoc.CreateElement("MultiFileList");
                    }
                    else
                    {
                        //全部删除，存储XML文件
                        xmlDoc.Save(ShareParameter.ConfigFilePath);
                        return;
                    }


                   
                    for (int i = 0; i < listFileInfo.Count; i++)
                    {
                        XmlElement Member = xmlDoc.CreateElement("Member");
                        //添加文件路径，起始地址信息
                        Member.SetAttribute("Path", listFileInfo[i].FilePath);
                        // The address is written as eight uppercase hexadecimal digits, so a start
                        // address of 0x8000 is stored as "00008000". GetMultiFileInfo returns this
                        // text as it is, not as a number.
                        Member.SetAttribute("Address", listFileInfo[i].StartAddress.ToString("X8"));
                        MultiFileList.AppendChild(Member);
                        // Appending the same element again moves it rather than copying it. The
                        // root therefore ends up with exactly one MultiFileList as its last child,
                        // however many entries there are.
                        nodeConfiguration.AppendChild(MultiFileList);
                    }

                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                }
                catch
                {
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 获得多文件的文件名称和起始地址信息
        /// </summary>
        /// <param name="pathList">存储文件路径列表</param>
        /// <param name="addressList">存储文件起始地址列表</param>
        public static void GetMultiFileInfo(ref List<string> pathList, ref List<string> addressList)
        {
            // Both lists are emptied first, so a missing file, a missing MultiFileList or an early
            // read error all leave them empty. An error partway through keeps the entries read so
            // far.
            pathList.Clear();
            addressList.Clear();
            if (File.Exists(ShareParameter.ConfigFilePath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    //加载配置文件，将Xml文件加载到Dom对象中
                    xmlDoc.Load(ShareParameter.ConfigFilePath);

                    XmlNode nodeConfiguration = xmlDoc.SelectSingleNode("Configuration");
                    XmlNode nodeMultiFileList = nodeConfiguration.SelectSingleNode("MultiFileList");
                    if (nodeMultiFileList == null)
                    {
                        return;
                    }
                    XmlNodeList NodeList = nodeMultiFileList.ChildNodes;
                    if (NodeList == null)
                    {
                        return;
                    }
                    // pathList[i] and addressList[i] come from the same Member, so the two lists
                    // stay the same length.
                    foreach (XmlElement member in NodeList)
                    {
                        string filePath = member.GetAttribute("Path");
                        string fileAddress = member.GetAttribute("Address");
                        pathList.Add(filePath);
                        addressList.Add(fileAddress);
                    }

                    // The document is written back unchanged after reading. A failure here is
                    // swallowed, with the lists already filled.
                    xmlDoc.Save(ShareParameter.ConfigFilePath);
                }
                catch
                {
                }
            }
            else
            {
                return;
            }
        }

      

      

        /// <summary>
        /// 获取URL中的XML文件的版本号
        /// </summary>
        /// <param name="XmlFileName">URL中的XML文件名</param>
        /// <returns>字符串版本号</returns>
        public static string GetXMLVersion(string XmlFileName)
        {
            // XmlDocument.Load accepts a local path or a URL, and the text of
            // Configuration/FileVersion is returned. A load failure or a missing Configuration
            // throws into the catch and gives an empty string, as does a missing FileVersion.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(XmlFileName);
                if (xmlDoc == null)
                {
                    return string.Empty;
                }
                XmlNode xn = xmlDoc.SelectSingleNode("Configuration").SelectSingleNode("FileVersion");
                if (xn == null)
                {
                    return string.Empty;
                }
                return xn.InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取URL下载地址
        /// </summary>
        /// <param name="XmlFileName">URL中的XML文件名</param>
        /// <param name="strNode1">URL中的XML文件节点名</param>
        /// <param name="strNode2">URL中的XML文件节点名包含的内容</param>
        /// <param name="strNode3">URL中的XML文件节点名</param>
        /// <returns></returns>
        public static string GetURLDownloadXMLElement(string XmlFileName, string strNode1, string strNode2, string strNode3)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(XmlFileName);
                if (xmlDoc == null)
                {
                    return string.Empty;
                }
                
                // Takes the children of Configuration/strNode1 as the entries to search. A missing
                // node throws, and the method returns an empty string.
                XmlNodeList DownloadPathList = xmlDoc.SelectSingleNode("Configuration").SelectSingleNode(strNode1).ChildNodes;
                string Path = string.Empty;
                XmlNode tempnode = null;
                // Finds the first entry that has a direct child whose text equals strNode2
                // exactly, then returns that entry's strNode3 child text. For entries like
                // <Item><Name>A</Name><Url>u</Url></Item>, strNode2 "A" and strNode3 "Url" give
                // "u".
                foreach (XmlNode item in DownloadPathList)
                {
                    // The inner break leaves only this loop; the check after it stops the outer
                    // one.
                    foreach (XmlNode node in item.ChildNodes)
                    {
                        if (node.InnerText == strNode2)
                        {
                            tempnode = item;
                            break;
                        }
                    }

                    if (tempnode != null)
                    {
                        break;
                    }
                } 

                if (tempnode != null)
                {
                    XmlNode xn = tempnode.SelectSingleNode(strNode3);

                    if (xn != null)
                    {
                        Path = xn.InnerText;
                    }
                }
               
                // Empty when no entry matches or when the matched entry has no strNode3 child.
                return Path;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}

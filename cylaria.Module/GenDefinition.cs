/*
 * Exports a module's definition from the database to XML and imports it back. GenerateDefinition
 * builds a ModuleDef root holding the module's ModuleID, Name and Description. After those come
 * one DomainDef per SYS_Domain row of the module, each holding its own fields and then one
 * ActionDef per SYS_Action row of that domain. ImportDefinition reads the same shape back inside
 * one DataTransaction, inserting the module, then each domain, then that domain's actions. New
 * rows get fresh IDs on import rather than the IDs written in the file.
 */
using System;
using System.Data;
using System.Xml;
using cylaria.Core;
using cylaria.Authentication;

namespace cylaria.Module
{
    public class GenDefinition
    {

        /// <summary>
        /// Called by GenDomains after a domain's own nodes are added, so those nodes come before
        /// the ActionDef children; GetValue relies on that order when the file is imported.
        /// </summary>
        private void GenActions(string domainID, XmlDocument doc, XmlElement domainElement)
        {
            string sqlCmd = "SELECT * FROM SYS_Action WHERE DomainID=@DomainID";
            DataParameter parameter = new DataParameter("@DomainID", domainID);

            DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement e = doc.CreateElement("ActionDef");

                CommonFunction.AddNode(doc, e, "ID", dt.Rows[i]["ID"].ToString());
                CommonFunction.AddNode(doc, e, "DomainID", dt.Rows[i]["DomainID"].ToString());
                CommonFunction.AddNode(doc, e, "Keyword", dt.Rows[i]["Keyword"].ToString());
                CommonFunction.AddNode(doc, e, "IsView", dt.Rows[i]["IsView"].ToString());
                CommonFunction.AddNode(doc, e, "SettingPath", dt.Rows[i]["SettingPath"].ToString());
                CommonFunction.AddNode(doc, e, "ControlPath", dt.Rows[i]["ControlPath"].ToString());

                domainElement.AppendChild(e);
            }
        }
        private void GenDomains(string moduleID, XmlDocument doc, XmlElement moduleElement)
        {
            string sqlCmd = "SELECT * FROM SYS_Domain WHERE ModuleID=@ModuleID";
            DataParameter parameter = new DataParameter("@ModuleID", moduleID);

            DataTable dt = DataFactory.SelectTable(sqlCmd, parameter);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                XmlElement e = doc.CreateElement("DomainDef");

                CommonFunction.AddNode(doc, e, "ID", dt.Rows[i]["ID"].ToString());
                CommonFunction.AddNode(doc, e, "Name", dt.Rows[i]["Name"].ToString());
                CommonFunction.AddNode(doc, e, "Keyword", dt.Rows[i]["Keyword"].ToString());
                CommonFunction.AddNode(doc, e, "ModuleID", dt.Rows[i]["ModuleID"].ToString());
                CommonFunction.AddNode(doc, e, "Description", dt.Rows[i]["Description"].ToString());
                GenActions(dt.Rows[i]["ID"].ToString(), doc, e);

                moduleElement.AppendChild(e);
            }
        }
        public XmlDocument GenerateDefinition(string moduleID)
        {
            //Tao doc
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<ModuleDef></ModuleDef>");
            XmlElement root = doc.DocumentElement;

            //Tao noi dung file xml
            ModuleController ctrl = new ModuleController();
            cylaria.Core.ModuleInfo module = ctrl.Load(moduleID);

            // The module nodes go on the root before GenDomains runs. GetValue returns the first
            // match among all descendants, so this order keeps the root's Name and Description
            // ahead of any domain's on import.
            CommonFunction.AddNode(doc, root, "ModuleID", module.ModuleID);
            CommonFunction.AddNode(doc, root, "Name", module.Name);
            CommonFunction.AddNode(doc, root, "Description", module.Description);

            GenDomains(moduleID, doc, root);

            return doc;
        }

        /// <summary>
        /// GetElementsByTagName searches every descendant, not just direct children, and the first
        /// match in document order wins; a missing tag yields an empty string rather than null.
        /// </summary>
        private string GetValue(XmlElement e, string tag)
        {
            XmlNodeList lst = e.GetElementsByTagName(tag);
            if (lst.Count > 0)
                return lst[0].InnerText;

            return "";
        }

        /// <summary>
        /// Links the action to the domainID passed in by AddDomain, not to the DomainID node in the
        /// file. An empty or unparsable IsView makes Convert.ToBoolean throw, which ends the import
        /// and rolls it back.
        /// </summary>
        private void AddAction(XmlElement e, int domainID, DataTransaction trans)
        {
            ActionInfo action = new ActionInfo();

            string oldActionID = GetValue(e, "ID");
            action.Keyword = GetValue(e, "Keyword");
            action.DomainID = domainID;
            action.IsView = Convert.ToBoolean(GetValue(e, "IsView"));
            action.ControlPath = GetValue(e, "ControlPath");
            action.SettingPath = GetValue(e, "SettingPath");

            ActionController ctrl = new ActionController();
            ctrl.Insert(action, trans);

        }

        private void AddDomain(XmlElement e, string moduleID, DataTransaction trans)
        {
            DomainInfo domain = new DomainInfo();

            domain.Keyword = GetValue(e, "Keyword");
            domain.ModuleID = moduleID;
            domain.Name = GetValue(e, "Name");
            domain.Description = GetValue(e, "Description");

            DomainController domainCtrl = new DomainController();
            domainCtrl.Insert(domain, trans);

            // Used as the new domain's ID for its actions, so it is read on the same transaction
            // right after the domain insert and before any action insert.
            int domainID = PortalUtils.GetNextIdentity(trans);

            // Searches only below this DomainDef, so each domain picks up just its own ActionDef
            // elements.
            XmlNodeList lst = e.GetElementsByTagName("ActionDef");

            for (int i = 0; i < lst.Count; i++)
                AddAction((XmlElement)lst[i], domainID, trans);
        }
        public void ImportDefinition(XmlDocument doc)
        {
            DataTransaction trans = new DataTransaction();

            // The module is inserted first so domains and actions are stored under it; any failure
            // rolls back everything inserted so far and rethrows to the caller.
            try
            {
                trans.BeginTransaction();
                ModuleInfo module = new ModuleInfo();

                module.ModuleID = GetValue(doc.DocumentElement, "ModuleID");
                module.Name = GetValue(doc.DocumentElement, "Name");
                module.Description = GetValue(doc.DocumentElement, "Description");

                ModuleController ctrlModule = new ModuleController();
                ctrlModule.Insert(module, trans);


                // Finds every DomainDef under the root; each is stored with the ModuleID read from
                // the root, not its own ModuleID node.
                XmlNodeList lst = doc.DocumentElement.GetElementsByTagName("DomainDef");
                for (int i = 0; i < lst.Count; i++)
                    AddDomain((XmlElement)lst[i], module.ModuleID, trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
        }

    }
}

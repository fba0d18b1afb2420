/*
 * Builds a mailbox's folder tree from the flat container list by recursion: each call takes the
 * containers whose parent id equals the given root id, adds a node for each and descends with that
 * container's id as the new root. The hItemDB field is shared state, read to choose where scanning
 * starts and to skip placed containers, and written once a container has its node. Any exception
 * ends the call silently.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.ServiceProcess;
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using System.Data.SQLite;
using System.Web;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;

namespace PSTConverterWizard
{
  public partial class MainWindow : Form
  {
    private void LoadFolders(TreeNode MailBoxNode, string szRootFolder, int iRootLevel)
    {
      try
      {
        // Ends on the first container without a node, so the next loop skips all entries before
        // it. Example: nodes on entries 0 and 1 but not 2 give 2. With every container assigned it
        // ends on the last one, and with an empty list it stays -1.
        int iCurrMailboxIndx = -1;

        foreach (StoreDBContainersTable dBContainersTable in listStoreDBContainers)
        {
          iCurrMailboxIndx++;

          if (dBContainersTable.hItemDB == null) break;
        }

        bool blnCorrectMachine = false;
        int iMailBoxIndx = -1;

        foreach (StoreDBContainersTable ContainersTable in listStoreDBContainers)
        {
          iMailBoxIndx++;

          // Once the start index is reached the flag stays true, so every later container is
          // checked as well.
          if (iCurrMailboxIndx != iMailBoxIndx && blnCorrectMachine == false) continue;

          blnCorrectMachine = true;

          string szParentContainerID = ContainersTable.szParentContainerID;

          // A container that already has its node is neither given another one nor walked again,
          // so the walk ends even when a container's parent id is its own id.
          if (szParentContainerID != szRootFolder || ContainersTable.hItemDB != null) continue;

          string szContainerID = ContainersTable.szContainerID;

          string szLabel = ContainersTable.szLabel;
          string szDisplayName = szLabel;
          string szUserName = string.Empty;

          TreeNode oFolderNode;

          try
          {
            // The node's Tag and the container id form the key path under the current user's hive.
            // A non-empty DisplayName there becomes the node text; missing keys and errors leave
            // szUserName empty.
            if (MailBoxNode.Tag != "")
            {
              string szUserKey = "Software\\VMware, Inc.\\VMware VDM\\Users";
              szUserKey += "\\" + MailBoxNode.Tag;
              szUserKey += "\\MailBoxes\\";
              szUserKey += szContainerID;

              RegistryKey oRegKey = Registry.CurrentUser.OpenSubKey(szUserKey);

              if (oRegKey != null)
              {
                try
                {
                  object objCObj = oRegKey.GetValue("DisplayName");

                  if (objCObj != null && objCObj.ToString() != "")
                  {
                    szUserName = objCObj.ToString();
                  }
                }
                catch { }
                oRegKey.Close();
              }
            }
          }
          catch { }

          // Определяем иконку каталога
          int iIcon = 6;

          // The first matching test wins, so a name holding both "inbox" and "notes" gets 3, and a
          // name matching none keeps 6.
          if (szDisplayName.ToLower().Trim().Contains("inbox") || szDisplayName.ToLower().Trim().Contains("входящие") || szDisplayName.ToLower().Trim().Contains("bandeja de entrada") || szDisplayName.ToLower().Trim().Contains("boîte de réception") || szDisplayName.ToLower().Trim().Contains("correio de entrada") || szDisplayName.ToLower().Trim().Contains("rejtett"))
          {
            iIcon = 3;
          }
          else if (szDisplayName.ToLower().Trim().Contains("outbox") || szDisplayName.ToLower().EndsWith("исходящие"))
          {
            iIcon = 2;
          }
          else if (szDisplayName.ToLower().Trim().Contains("sent items"))
          {
            iIcon = 4;
          }
          else if (szDisplayName.ToLower().Trim().Contains("calendar"))
          {
            iIcon = 5;
          }
          else if (szDisplayName.ToLower().Trim().Contains("notes"))
          {
            iIcon = 8;
          }
          else if (szDisplayName.ToLower().Trim().Contains("contacts") || szDisplayName.ToLower().Trim().Contains("контакты"))
          {
            iIcon = 17;
          }
          else if (szDisplayName.ToLower().Trim().Contains("junk email"))
          {
            iIcon = 13;
          }
          else if (szDisplayName.ToLower().Trim().Contains("trash"))
          {
            iIcon = 18;
          }

          oFolderNode = MailBoxNode;

          // An empty root id marks a top-level container: it gets no node of its own, so its
          // children hang directly under MailBoxNode.
          if (szRootFolder != "")
          {
            if (szUserName != "")
            {
              // Invoke runs the add on the tree view's thread; a registry display name uses icon
              // 23 instead of the folder icon.
              treeView1.Invoke(new Add(AddCheckedNode), MailBoxNode, szUserName, 23, 23);
            }
            else
            {
              treeView1.Invoke(new Add(AddCheckedNode), MailBoxNode, szLabel, iIcon, iIcon);
            }

            // tnLastAddedNode is taken as the new node: it is tagged, stored on the container and
            // becomes the parent for the recursion.
            tnLastAddedNode.Tag = szLabel;

            oFolderNode = tnLastAddedNode;

            // Recording the node marks this container as assigned, so no later call adds it again.
            ContainersTable.hItemDB = oFolderNode;
          }
          else
          {
            ContainersTable.hItemDB = MailBoxNode;
          }

          // iRootLevel is passed on unchanged.
          LoadFolders(oFolderNode, szContainerID, iRootLevel);
        }
      }
      catch { }
    }
  }
}

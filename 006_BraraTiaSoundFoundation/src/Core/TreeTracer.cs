/*
 * Converts between objects in a named tree and separator-joined name paths. GetFullPath and
 * GetPath turn objects into root-first name lists by walking Parent links and then join those
 * lists with the separator. Trace goes the other way: it splits a path into names and steps
 * through Children, Parent ('..') and '.' from a start object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.SoundFoundation.Core
{
    /// <summary>
    /// ツリー構造を解析する機能を提供します。
    /// </summary>
    public class TreeTracer
    {
        #region member value

        private char separator;

        #endregion

        #region constructor

        public TreeTracer(char separator)
        {
            this.separator = separator;
        }

        #endregion

        #region public method

        /// <summary>
        /// パスの区切り文字を取得します。
        /// </summary>
        public char Separator
        {
            get { return this.separator; }
        }

        /// <summary>
        /// 指定したツリーアイテムのフルパスを取得します。
        /// </summary>
        /// <param name="targetObject">パスを調べるツリーアイテム。</param>
        /// <returns>指定したツリーアイテムのフルパス。</returns>
        public string GetFullPath(INamedTreeObject targetObject)
        {
            // The result starts with the root's own name and has no leading separator; with '/', a
            // root r holding a, which holds b, gives "r/a/b".
            List<string> tmpTargetList = this.CreatePathList(targetObject);
            return this.CreatePath(tmpTargetList);
        }

        /// <summary>
        /// 指定したツリー アイテムから他のツリー アイテムへの相対パスを取得します。
        /// </summary>
        /// <param name="targetObject">パスを取得するツリーアイテム。</param>
        /// <param name="baseObject">パスの基準になるツリーアイテム。</param>
        /// <returns>baseObject から targetObject へのパス。</returns>
        public string GetPath(INamedTreeObject targetObject, INamedTreeObject baseObject)
        {
            List<string> tmpTargetList = this.CreatePathList(targetObject);
            List<string> tmpBaseList = this.CreatePathList(baseObject);

            // A null object yields an empty name list, so a null target or base gives an empty
            // string.
            if (tmpTargetList.Count == 0 || tmpBaseList.Count == 0)
            {
                return string.Empty;
            }

            string tmpTargetPath = this.CreatePath(tmpTargetList);
            string tmpBasePath = this.CreatePath(tmpBaseList);

            // When both objects produce the same path, the target's full path is returned, not a
            // relative one.
            if (tmpTargetPath == tmpBasePath)
            {
                return tmpTargetPath;
            }

            // The scan stops at the shorter list; tmpHeadLength ends as the index of the last
            // shared name, or -1 when even the roots differ.
            int tmpCount = ((tmpTargetList.Count < tmpBaseList.Count) ? tmpTargetList.Count : tmpBaseList.Count);
            int tmpHeadLength = -1;
            int tmpI = 0;

            for (; tmpI < tmpCount; tmpI++)
            {
                if (tmpTargetList[tmpI] != tmpBaseList[tmpI])
                {
                    break;
                }

                tmpHeadLength = tmpI;
            }

            // True when every name of the base matched, which means the base is an ancestor of the
            // target and no '..' steps are needed.
            bool tmpIsHead = (tmpI == tmpCount) && (tmpCount == tmpBaseList.Count);

            if (tmpHeadLength < 0)
            {
                return string.Empty;
            }

            List<string> tmpUpperList = new List<string>();

            // Collects the target's names below the shared part; for target r/a/b and base r/c the
            // shared part is index 0, giving "a/b".
            for (int tmpJ = tmpHeadLength + 1; tmpJ < tmpTargetList.Count; tmpJ++)
            {
                tmpUpperList.Add(tmpTargetList[tmpJ]);
            }

            string tmpHeader = this.CreatePath(tmpUpperList);
            string tmpFormer = String.Empty;

            // One ".." plus separator is added for each base name below the shared part, so base
            // r/c gives "../a/b"; when the target is an ancestor of the base, the tail is empty
            // and the result is only the steps, such as "../".
            if (!tmpIsHead)
            {
                for (int tmpJ = tmpHeadLength + 1; tmpJ < tmpBaseList.Count; tmpJ++)
                {
                    tmpFormer = tmpFormer + ".." + Separator;
                }
            }

            return tmpFormer + tmpHeader;
        }

        /// <summary>
        /// ツリーをパスに従いトレースします。
        /// </summary>
        /// <param name="treeObject">トレースを開始するツリーアイテム。</param>
        /// <param name="path">トレースを行うパス。</param>
        /// <returns>トレースした結果のツリーアイテム。</returns>
        public INamedTreeObject Trace(INamedTreeObject treeObject, string path)
        {
            if (path.Length == 0)
            {
                return null;
            }

            INamedTreeObject tmpBase;
            string tmpPath;

            // A leading separator makes the path absolute: the start climbs to the root, and the
            // separator is stripped so the names are looked up among the root's children.
            if (path[0] == Separator)
            {
                tmpBase = treeObject;

                //ルートまで行く
                while (tmpBase.Parent != null)
                {
                    tmpBase = tmpBase.Parent as INamedTreeObject;
                }

                tmpPath = path.Substring(1);
            }
            else
            {
                tmpBase = treeObject;
                tmpPath = path;
            }

            // Split keeps empty entries, so "a//b" gives a, "", b and "a/" gives a, "".
            List<string> tmpKeys = this.CreatePathList(tmpPath);

            bool tmpChecked = false;

            foreach (var tmpKey in tmpKeys)
            {
                // An empty name is accepted only as the last segment, so a trailing separator
                // passes but a doubled separator inside the path returns null.
                if (tmpChecked)
                {
                    return null;
                }

                if (tmpKey.Length == 0)
                {
                    tmpChecked = true;
                    continue;
                }

                // At the root the parent is null, so a path ending in '..' there returns null.
                if (tmpKey == "..")
                {
                    tmpBase = (INamedTreeObject)tmpBase.Parent;
                    continue;
                }
                else if (tmpKey == ".")
                {
                    continue;
                }

                bool tmpIsFind = false;

                //通常
                ITreeObjectCollection tmpChildren = tmpBase.Children;
                // The first child whose Name matches exactly, case-sensitively, becomes the new
                // base; if none matches, the walk stops and returns null.
                foreach (var tmpItem in tmpChildren)
                {
                    var tmpNameObj = (INamedTreeObject)tmpItem;
                    if (tmpKey != tmpNameObj.Name)
                        continue;

                    tmpIsFind = true;
                    tmpBase = tmpNameObj;
                    break;
                }

                if (!tmpIsFind)
                {
                    tmpBase = null;
                    break;
                }
            }

            return tmpBase;
        }

        #endregion

        #region private method

        /// <summary>
        /// Recurses up to the root before adding each name, so the list is ordered root first.
        /// </summary>
        private List<string> CreatePathList(INamedTreeObject targetObject)
        {
            List<string> tmpList = new List<string>();

            if (targetObject == null)
            {
                return tmpList;
            }
            else
            {
                tmpList = this.CreatePathList((INamedTreeObject)targetObject.Parent);
            }

            tmpList.Add(targetObject.Name);

            return tmpList;
        }

        private List<string> CreatePathList(string path)
        {
            List<string> tmpList = new List<string>();

            string[] tmpRE = path.Split(this.Separator);
            foreach (var tmpItem in tmpRE)
            {
                string tmpKey = tmpItem;
                tmpList.Add(tmpKey);
            }

            return tmpList;
        }

        /// <summary>
        /// Joins names with the separator, adding none at either end; an empty list gives an empty
        /// string.
        /// </summary>
        private string CreatePath(List<string> targetList)
        {
            string tmpStr = String.Empty;

            if (targetList.Count > 0)
            {
                tmpStr += targetList[0];

                for (int tmpIndex = 1; tmpIndex < targetList.Count; tmpIndex++)
                {
                    tmpStr = tmpStr + Separator;

                    tmpStr += targetList[tmpIndex];
                }
            }

            return tmpStr;
        }

        #endregion
    }
}

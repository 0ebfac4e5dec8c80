// Stands in for the VoxelBusters Native Plugins sharing part: the device's mail composer, kept instead of shown.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }

    public class MailAttachment
    {
        public string Path;
        public byte[] Data;       // the file's bytes when it was attached; null if it could not be read
    }

    public class MailShareComposer
    {
        public bool m_NoAttachments;
        public string[] ToRecipients { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsHTMLBody { get; set; }
        public readonly List<MailAttachment> Attachments = new List<MailAttachment>();

        public void AttachMultipleImages(string[] paths)
        {
            if (paths == null) return;
            foreach (var path in paths)
            {
                byte[] data = null;
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else Debug.LogWarning("[MailShareComposer] no file to attach at " + path);
                Attachments.Add(new MailAttachment { Path = path, Data = data });
            }
        }
    }

    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);

        // Every composer shown, in order; the mail sheet closes at once.
        public static readonly List<MailShareComposer> ShownComposers = new List<MailShareComposer>();

        public void ShowView(MailShareComposer composer, SharingCompletion onCompletion)
        {
            ShownComposers.Add(composer);
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }

    public static class NPBinding
    {
        public static Sharing Sharing { get; } = new Sharing();
    }
}

/*
 * Runs a fixed sequence against a server: it uploads a temporary file, prints the server version,
 * and creates a link with a password. It then creates a second share and reads it back, changes
 * its settings one at a time and reads it again. Finally it prints the sharing policy and deletes
 * the share. Each call returns an object whose Data is cast to the type the example expects.
 */
using System;
using System.IO;
using Lanverio.LibCloud;

// Shows the library's share calls against a running server:
// LibCloudExample <server url> <user> <password>
class Program
{
    static void Main(string[] args)
    {
        // Fewer than three arguments throws IndexOutOfRangeException here.
        string server = args[0], user = args[1], pass = args[2];
        var dav = new HBWebDAVAPI(user, pass, server, null);
        var shares = new HBShareAPI(user, pass, server, null);

        string local = Path.GetTempFileName();
        File.WriteAllText(local, "Hello from the example.");
        dav.Upload(local, "/example.txt");
        Console.WriteLine("server version: " + ((HBSystemInfo)dav.SystemInfo().Data).Version);

        var mailLink = (HBShare)shares.CreateMultiShare("/example.txt", 999, 0, DateTimeOffset.Now.AddDays(3), "abcd1234").Data;
        Console.WriteLine("mail-attachment link: " + mailLink.Url);

        shares.CreateShares("/example.txt", 3);
        // The Update and Delete calls below take this object read back from the server, so
        // GetShares must follow CreateShares.
        var link = (HBShareDetail)shares.GetShares("/example.txt", 3).Data;
        Console.WriteLine("public link " + link.Id + ": " + link.Url);

        shares.UpdatePermission(link, 7);
        shares.UpdatePassword(link, "pass5678");
        shares.UpdateExpireDate(link, DateTimeOffset.Now.AddDays(5));
        shares.UpdateMaxDownload(link, "10");
        shares.UpdateIsPublicUpload(link, true);
        link = (HBShareDetail)shares.GetShares("/example.txt", 3).Data;
        Console.WriteLine("changed: password " + link.Password + ", expires " + link.ExpirationDate + ", download limit " + link.downloadNumber + ", public upload " + link.PublicUpload);

        var policy = (HBShareSetting)shares.SharesSetting().Data;
        Console.WriteLine("policy: max days " + policy.ExpirationMaxDays + ", password required " + policy.PasswordRequired + ", max downloads " + policy.maxDownload + ", sharable " + (policy.GlobalSharable && policy.UserSharable));

        shares.DeleteShares(link);
        // Once the share is deleted, a null Id prints "none".
        Console.WriteLine("deleted; link now: " + (((HBShareDetail)shares.GetShares("/example.txt", 3).Data).Id?.ToString() ?? "none"));
    }
}

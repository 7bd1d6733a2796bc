// Stand-in for the spreadsheet service behind ConvertJson's export address (not that service's
// code): an HTTP server on 127.0.0.1 that serves a folder of TSV files, one a tab, named
// <gid>.tsv, as <address>/export?format=tsv&gid=G&range=R, cut to range R.
// Usage: dotnet run --project stubs/Sheets -- PORT FOLDER
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class SheetServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine($"Sheets: http://127.0.0.1:{args[0]}/sheet serves {Path.GetFullPath(args[1])}");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try { Answer(listener.GetContext(), folder); }
                catch (HttpListenerException) { }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string folder)
    {
        var query = context.Request.QueryString;
        string file = Path.Combine(folder, Path.GetFileName(query["gid"] ?? "") + ".tsv");
        bool found = context.Request.Url.AbsolutePath.EndsWith("/export") && query["format"] == "tsv" && File.Exists(file);
        context.Response.StatusCode = found ? 200 : 404;
        byte[] body = Encoding.UTF8.GetBytes(found ? Cut(File.ReadAllLines(file), query["range"]) : "no such tab");
        context.Response.ContentType = "text/tab-separated-values; charset=utf-8";
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    /// <summary>Keeps the cells inside an A1-notation range such as A1:L10, B2 or A:C.</summary>
    public static string Cut(string[] lines, string range)
    {
        string[] ends = (range ?? "").Split(':');
        var (firstColumn, firstRow) = Cell(ends[0], 1);
        var (lastColumn, lastRow) = Cell(ends[ends.Length - 1], int.MaxValue);
        if (ends.Length == 1 && ends[0] != "") (lastColumn, lastRow) = (firstColumn, firstRow);
        return string.Join("\n", lines.Skip(firstRow - 1).Take(lastRow - firstRow + 1)
            .Select(line => string.Join("\t", line.Split('\t').Skip(firstColumn - 1).Take(lastColumn - firstColumn + 1))));
    }

    /// <summary>Column and row, both from 1, of a cell such as "L10"; a missing part is open.</summary>
    static (int column, int row) Cell(string a1, int open)
    {
        int column = 0, i = 0;
        for (; i < a1.Length && char.IsLetter(a1[i]); i++) column = column * 26 + char.ToUpperInvariant(a1[i]) - 'A' + 1;
        return (column == 0 ? open : column, i < a1.Length ? int.Parse(a1.Substring(i)) : open);
    }
}

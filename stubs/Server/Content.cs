// Stand-in for the RalteRex app's backend (the real server cannot be had here): the bytes of its
// files and pictures, made small and on the fly, and the blog's web pages.
using System.IO.Compression;
using System.Net;
using System.Text;

namespace RalteRex.Server;

public static class Content
{
    public static string ContentType(string extension) => extension switch
    {
        ".png" => "image/png", ".jpg" => "image/jpeg", ".pdf" => "application/pdf", ".mp3" => "audio/mpeg",
        ".m3u8" => "application/vnd.apple.mpegurl", ".ts" => "video/mp2t", ".zip" => "application/zip",
        ".rar" => "application/vnd.rar", ".apk" => "application/vnd.android.package-archive",
        ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        _ => "application/octet-stream",
    };

    /// <summary>The bytes of a course file; an .m3u8 playlist names its one segment at segmentUrl.</summary>
    public static byte[] File(FileItem f, string segmentUrl) => f.Extension switch
    {
        ".png" => Png(f.FileName),
        ".jpg" => Jpeg,
        ".pdf" => Pdf($"RalteRex sample document {f.Id}"),
        ".mp3" => Mp3(),
        ".m3u8" => Encoding.UTF8.GetBytes($"#EXTM3U\n#EXT-X-VERSION:3\n#EXT-X-TARGETDURATION:1\n#EXT-X-MEDIA-SEQUENCE:0\n#EXTINF:1.0,\n{segmentUrl}\n#EXT-X-ENDLIST\n"),
        ".zip" => Zip(("readme.txt", $"{f.FileName}: نمونه فایل فشرده آکادمی رالترکس")),
        ".rar" => [.. "Rar!\u001a\u0007\u0001\u0000"u8, .. Encoding.UTF8.GetBytes(f.FileName)],
        ".docx" => Zip(("[Content_Types].xml", """<?xml version="1.0" encoding="UTF-8"?><Types xmlns="http://schemas.openxmlformats.org/package/2006/content-types"><Default Extension="rels" ContentType="application/vnd.openxmlformats-package.relationships+xml"/><Default Extension="xml" ContentType="application/xml"/><Override PartName="/word/document.xml" ContentType="application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"/></Types>"""),
                       ("_rels/.rels", """<?xml version="1.0" encoding="UTF-8"?><Relationships xmlns="http://schemas.openxmlformats.org/package/2006/relationships"><Relationship Id="rId1" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument" Target="word/document.xml"/></Relationships>"""),
                       ("word/document.xml", $"""<?xml version="1.0" encoding="UTF-8"?><w:document xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main"><w:body><w:p><w:r><w:t>{WebUtility.HtmlEncode(f.FileName)}</w:t></w:r></w:p></w:body></w:document>""")),
        _ => Encoding.UTF8.GetBytes(f.FileName),
    };

    /// <summary>One second of MPEG transport stream null packets: the video segment of a playlist.</summary>
    public static byte[] Segment() => [.. Enumerable.Range(0, 100).SelectMany(_ => new byte[] { 0x47, 0x1F, 0xFF, 0x10 }.Concat(Enumerable.Repeat((byte)0xFF, 184)))];

    /// <summary>The app's update package (an .apk is a zip).</summary>
    public static byte[] Apk() => Zip(("AndroidManifest.xml", "<manifest package=\"com.ralterex.app\" android:versionName=\"1.0.1\"/>"));

    /// <summary>A 32×32 PNG in one colour taken from the name, so different pictures look different.</summary>
    public static byte[] Png(string name)
    {
        var h = Store.G(name).ToByteArray();
        const int size = 32;
        var raw = new byte[size * (1 + size * 3)];
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
                Array.Copy(h, 0, raw, y * (1 + size * 3) + 1 + x * 3, 3);   // each row: filter byte 0, then RGB
        using var idat = new MemoryStream();
        using (var z = new ZLibStream(idat, CompressionLevel.Optimal)) z.Write(raw);
        using var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        Chunk(png, "IHDR", [0, 0, 0, size, 0, 0, 0, size, 8, 2, 0, 0, 0]);
        Chunk(png, "IDAT", idat.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] body = [.. Encoding.ASCII.GetBytes(type), .. data];
        s.Write(BigEndian((uint)data.Length));
        s.Write(body);
        uint crc = 0xFFFFFFFF;
        foreach (var b in body)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
        }
        s.Write(BigEndian(~crc));
    }

    static byte[] BigEndian(uint v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];

    /// <summary>An 8×8 grey baseline JPEG: one DC and one AC Huffman code, one block whose coefficients are all zero.</summary>
    static readonly byte[] Jpeg = [
        0xFF, 0xD8,
        0xFF, 0xDB, 0x00, 0x43, 0x00, .. Enumerable.Repeat((byte)1, 64),
        0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00,
        0xFF, 0xC4, 0x00, 0x14, 0x00, 0x01, .. new byte[15], 0x00,
        0xFF, 0xC4, 0x00, 0x14, 0x10, 0x01, .. new byte[15], 0x00,
        0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00,
        0x3F,
        0xFF, 0xD9];

    /// <summary>A one-page PDF showing one line of (ASCII) text.</summary>
    static byte[] Pdf(string text)
    {
        var stream = $"BT /F1 12 Tf 20 70 Td ({text}) Tj ET";
        string[] objects = [
            "<</Type/Catalog/Pages 2 0 R>>", "<</Type/Pages/Kids[3 0 R]/Count 1>>",
            "<</Type/Page/Parent 2 0 R/MediaBox[0 0 420 144]/Contents 4 0 R/Resources<</Font<</F1 5 0 R>>>>>>",
            $"<</Length {stream.Length}>>\nstream\n{stream}\nendstream", "<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>"];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
        pdf.Append($"trailer\n<</Size {objects.Length + 1}/Root 1 0 R>>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>About a second of silence: MPEG-1 layer III frames, 128 kbit/s, 44.1 kHz, mono.</summary>
    static byte[] Mp3() => [.. Enumerable.Range(0, 38).SelectMany(_ => new byte[] { 0xFF, 0xFB, 0x90, 0xC4 }.Concat(new byte[413]))];

    static byte[] Zip(params (string Name, string Text)[] entries)
    {
        using var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
            foreach (var (name, text) in entries)
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
                w.Write(text);
            }
        return ms.ToArray();
    }

    static string Page(string title, string body) =>
        $"<!DOCTYPE html><html lang=\"fa\" dir=\"rtl\"><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body>{body}</body></html>";

    public static string PostsPage(IEnumerable<Post> posts) => Page("وبلاگ", "<h1>وبلاگ</h1><ul>" + string.Concat(posts.Select(p =>
        $"<li><a href=\"/Cms/General/DisplayPost/{p.Slug}\">{WebUtility.HtmlEncode(p.Title)}</a> <small>{Persian(p.Date)}</small></li>")) + "</ul>");

    public static string PostPage(Post p) => Page(p.Title,
        $"<article><h1>{WebUtility.HtmlEncode(p.Title)}</h1><p><small>{Persian(p.Date)} · {p.Comments} دیدگاه</small></p>" +
        $"<img src=\"/App_Data_Public/Blog/{p.Slug}.png\" alt=\"\">{p.Body}</article><p><a href=\"/Cms/General/DisplayPosts\">همه نوشته‌ها</a></p>");

    /// <summary>A date as the Iranian calendar writes it, e.g. 1404/03/11.</summary>
    public static string Persian(DateTime d)
    {
        var pc = new System.Globalization.PersianCalendar();
        return $"{pc.GetYear(d)}/{pc.GetMonth(d):D2}/{pc.GetDayOfMonth(d):D2}";
    }
}

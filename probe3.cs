using System; using System.Diagnostics; class Q { static void Main(){ 
 foreach (var p in Process.GetProcesses()) if (p.ProcessName.ToLower().Contains("ns") || p.ProcessName.Contains("mono")) Console.WriteLine(p.Id + " " + p.ProcessName);
 Console.WriteLine("byname: " + Process.GetProcessesByName("NS").Length);
}}

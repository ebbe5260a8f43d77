// Stand-in for the licence checker that ConstantsDll.efl names (the vendor's activation program, not to be had here).
// It checks nothing and always refuses: exit code 1, which ViewWillAppear and ActivateLicDlg treat as a refusal.
System.Console.WriteLine("Licence not accepted.");
return 1;

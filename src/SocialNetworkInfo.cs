// A social network's page: its web address, or its app's address once the app is known installed.
public class SocialNetworkInfo {

	string url;
	string appUrl;
	string packageId;
	string packageName;
	bool packageInstalled = false;

	public SocialNetworkInfo(string url, string packageId, string packageName, string appUrl) {
		this.url = url;
		this.packageId = packageId;
		this.packageName = packageName;
		this.appUrl = appUrl;
	}

	public string Url {
		get { return packageInstalled ? appUrl : url; }
	}

	public string PackageId {
		get { return packageId; }
	}

	public string PackageName {
		get { return packageName; }
	}

	public void PackageIsInstalled() {
		packageInstalled = true;
	}
}

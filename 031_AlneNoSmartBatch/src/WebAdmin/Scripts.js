function fnLoadNewWindow(url) {
	window.open(url, "_blank");
	return false;
}

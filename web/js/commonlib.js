// Show or hide a window body and swap its show/hide links.
function _hideGroup(bodyId, showId, hideId) {
    document.getElementById(bodyId).style.display = 'none';
    document.getElementById(hideId).style.display = 'none';
    document.getElementById(showId).style.display = '';
}
function _showGroup(bodyId, showId, hideId) {
    document.getElementById(bodyId).style.display = '';
    document.getElementById(hideId).style.display = '';
    document.getElementById(showId).style.display = 'none';
}
function button_set_focus(id) {
    var el = document.getElementById(id);
    if (el) el.focus();
}

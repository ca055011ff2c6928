// Typing mode of the pages' text boxes; 1 is plain typing, the only mode this site offers.
var typingMode = 0;
function setTypingMode(mode) {
    typingMode = mode;
}
